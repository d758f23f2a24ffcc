using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Extensions.Extensions;
using Umbraco.Core.Models;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteContent
{
    /// <summary>
    /// The delete content bulk action.
    /// </summary>
    [BulkActionProvider(Id = "Content.Delete", NameKey = "bulkManagerActionDelete_name", BulkManagerProviderId = "BulkManagerContentProvider", UseMenuSeparator = true, IntroKey = "bulkManagerActionDelete_intro", Icon = "icon-delete", ControllerRoute = "BulkManagerContentDeleteActionsDialogApi", SortOrder = 80)]

    public class DeleteContentBulkAction : BulkActionProvider
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether permanent delete.
        /// </summary>
        public bool PermanentDelete { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="selected">The selected.</param>
        /// <param name="item">The item.</param>
        /// <param name="userId">The user id</param>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            // Declared once and reused for every id.
            IContent content;

            foreach (string id in selected)
            {
                // An InvalidOperationException is swallowed, so one failing node does not stop the
                // rest. Ids whose node no longer exists are skipped without a message.
                try
                {
                    //check the rootId didn't lose it's access, no access means -1
                    if (SingleTon<NodeRepository>.Instance.NodeExists(id.ToInt()))
                    {
                        content = ContextHelper.Services.ContentService.GetById(id.ToInt());
                        DeleteRecursively(content, item, userId);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// The delete recursively.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="bulkItem">
        /// The batch item.
        /// </param>
        /// <param name="userId">
        /// The userId.
        /// </param>
        private void DeleteRecursively(IContent content, BulkActionItem bulkItem, int userId)
        {
            //if page has childs, delete them also (the recycle bin takes the page with its children)
            if (PermanentDelete && ContextHelper.Services.ContentService.HasChildren(content.Id))
            {
                // Only a permanent delete walks the tree. Children go depth first, before their
                // parent, and each child is unpublished and gets its own status message.
                foreach (var child in ContextHelper.Services.ContentService.GetChildren(content.Id))
                {
                    DeleteRecursively(child, bulkItem, userId);
                }
            }

            // The parent is deleted last, after all its children when deleting permanently.
            Delete(content, bulkItem, userId);
        }

        /// <summary>
        /// The delete.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="bulkItem">
        /// The bulk operation.
        /// </param>
        /// <param name="userId">
        /// The userId.
        /// </param>
        private void Delete(IContent content, BulkActionItem bulkItem, int userId)
        {
            // The status is set before the work, so progress shows the node currently being
            // deleted.
            bulkItem.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerStatus_deleting"), content.Name);
            // unpublish current node
            ContextHelper.Services.ContentService.UnPublish(content, userId);

            if (PermanentDelete)
            {
                ContextHelper.Services.ContentService.Delete(content, userId);
            }
            else
            {
                ContextHelper.Services.ContentService.MoveToRecycleBin(content, userId);
            }
        }

        #endregion
    }
}
