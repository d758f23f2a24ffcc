/*
 * Moves each selected media item under the media node given by TargetId. Execute skips the target
 * itself, loads every other item by id, records a status message and calls the media service's
 * Move for the current user. An InvalidOperationException for one item is logged with its id and
 * the loop goes on. IsSupported switches the action off under a trial license.
 */
using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Providers.BulkActionProviders.Media.MoveMedia
{
    [BulkActionProvider(
        BulkManagerProviderId = "BulkManagerMediaProvider",
        IntroKey = "bulkManagerActionMove_intro",
        Id = "Media.Move",
        Icon = "icon-enter",
        NameKey = "bulkManagerActionMove_name",
        ControllerRoute = "BulkManagerMediaMoveActionsDialogApi",
        SortOrder = 10
        )]
    public class MoveMediaBulkAction : BulkActionProvider
    {
        public MoveMediaBulkAction()
        {
        }

        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (string s in selected)
            {
                try
                {
                    // The target is compared before any lookup, so it is never loaded or moved
                    // into itself; with TargetId 12 and selection 12 and 15, only 15 is moved.
                    if (this.TargetId != s.ToInt())
                    {
                        var media = ContextHelper.Services.MediaService.GetById(s.ToInt());

                        // The status is set before Move, so if the move throws, the message names
                        // the item that failed.
                        item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerMoveWord"), media.Name);
                        ContextHelper.Services.MediaService.Move(media, this.TargetId, userId);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogHelper.LogError<MoveMediaBulkAction>(string.Format("Could not move media {0}", s), ex);
                }
            }
        }

        public int TargetId
        {
            get
            {
                return targetId;
            }
            set
            {
                targetId = value;
            }
        }

        public override bool IsSupported
        {
            get
            {
                // The action counts as supported only when the product license is not a trial.
                return !ProductLicense.Instance.IsTrial();
            }
        }

        private int targetId;
    }
}
