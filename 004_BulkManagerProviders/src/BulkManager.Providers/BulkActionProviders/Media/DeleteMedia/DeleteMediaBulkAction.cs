/*
 * Deletes each selected media item, either permanently or by moving it to the recycle bin,
 * depending on PermanentDelete. Execute loads each item by id, writes a status message, then calls
 * the matching media service method. An InvalidOperationException for one item is logged with its
 * id and the loop continues. IsSupported reports the action as unsupported under a trial license.
 */
using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Providers.BulkActionProviders.Media.DeleteMedia
{
    [BulkActionProvider(
        BulkManagerProviderId = "BulkManagerMediaProvider",

        IntroKey = "bulkManagerActionDelete_intro",
        Id = "Media.Delete",
        Icon = "icon-delete",
        NameKey = "bulkManagerActionDelete_name",
        ControllerRoute = "BulkManagerMediaDeleteActionsDialogApi",
        UseMenuSeparator = true,
        SortOrder = 80
        )]
    public class DeleteMediaBulkAction : BulkActionProvider
    {
        public DeleteMediaBulkAction()
        {
        }

        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (string s in selected)
            {
                try
                {
                    var media = ContextHelper.Services.MediaService.GetById(s.ToInt());

                    item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerDeleteWord"), media.Name);
                    // The flag is the same for the whole run; when it is false, which is the
                    // default, items go to the recycle bin rather than being deleted.
                    if (this.PermanentDelete)
                    {
                        ContextHelper.Services.MediaService.Delete(media, userId);
                    }
                    else
                    {
                        ContextHelper.Services.MediaService.MoveToRecycleBin(media, userId);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // The raw selected string is logged, not the parsed id.
                    LogHelper.LogError<DeleteMediaBulkAction>(string.Format("Could not delete media {0}", s), ex);
                }
            }
        }

        public bool PermanentDelete
        {
            get
            {
                return permanentDelete;
            }
            set
            {
                permanentDelete = value;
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


        private bool permanentDelete;
    }
}
