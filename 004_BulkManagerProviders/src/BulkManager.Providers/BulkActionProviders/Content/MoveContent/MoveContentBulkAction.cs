/*
 * Moves each selected content node under TargetId and then saves it again. It republishes the node
 * if it is published after the move and plainly saves it otherwise. Ids equal to the target are
 * skipped, an InvalidOperationException drops only the current id, and IsSupported turns the
 * action off under a trial license.
 */
using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Extensions.Extensions;
using Umbraco.Core.Models;

namespace BulkManager.Providers.BulkActionProviders.Content.MoveContent
{
    /// <summary>
    /// The move content bulk action.
    /// </summary>
    [BulkActionProvider(Id = "Content.Move", NameKey = "bulkManagerActionMove_name", BulkManagerProviderId = "BulkManagerContentProvider", IntroKey = "bulkManagerActionMove_intro", Icon = "icon-enter", ControllerRoute = "BulkManagerContentMoveActionsDialogApi", SortOrder = 40)]

    public class MoveContentBulkAction : BulkActionProvider
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets target the id for this <see cref="MoveContentBulkAction"/>.
        /// </summary>
        public int TargetId { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="selected">The selected.</param>
        /// <param name="item">The item.</param>
        /// <param name="userId"></param>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            IContent content;

            foreach (string id in selected)
            {
                try
                {
                    // A node cannot be moved under itself. For example, with TargetId 1050 and
                    // selected ids 1050 and 1060, only 1060 is moved.
                    if (TargetId == id.ToInt())
                    {
                        continue;
                    }

                    content = ContextHelper.Services.ContentService.GetById(id.ToInt());
                    // The status message is set before the move, so progress shows the node
                    // currently being handled.
                    item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerStatus_moving"), content.Name);
                    ContextHelper.Services.ContentService.Move(content, TargetId, userId);

                    // Published is read after Move returns. It picks SaveAndPublishWithStatus for
                    // published nodes and plain Save for the rest, each called with the acting
                    // user id and true as the last argument.
                    if (content.Published)
                    {
                        ContextHelper.Services.ContentService.SaveAndPublishWithStatus(content, userId, true);
                    }
                    else
                    {
                        ContextHelper.Services.ContentService.Save(content, userId, true);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public override bool IsSupported
        {
            get
            {
                return !ProductLicense.Instance.IsTrial();
            }
        }
        #endregion
    }
}
