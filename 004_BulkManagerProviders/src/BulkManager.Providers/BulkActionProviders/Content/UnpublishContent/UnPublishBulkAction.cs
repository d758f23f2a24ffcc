/*
 * Unpublishes each selected content node by id through the content service and updates the item's
 * status message before each call. Child nodes are not visited by this code.
 */
using System;
using System.Collections.Generic;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Providers.BulkActionProviders.Content.UnpublishContent
{
    [BulkActionProvider(
        BulkManagerProviderId = "BulkManagerContentProvider",
        IntroKey = "bulkManagerActionUnPublish_intro",
        Id = "Content.UnPublish",
        Icon = "icon-remove",
        NameKey = "bulkManagerActionUnPublish_name",
        ControllerRoute = "BulkManagerContentUnPublishActionsDialogApi",
        SortOrder = 20
        )]
    public class UnPublishBulkAction : BulkActionProvider
    {
        public UnPublishBulkAction()
        {
        }

        /// <summary>
        /// Each id is parsed with ToInt and loaded on its own. An InvalidOperationException for one
        /// id is swallowed so the remaining ids still run, while any other exception ends the loop.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (string s in selected)
            {
                try
                {
                    var content = ContextHelper.Services.ContentService.GetById(s.ToInt());

                    // The status is written before UnPublish, so if that call throws, the message
                    // names the node that failed.
                    item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerUnPublishWord"), content.Name);
                    ContextHelper.Services.ContentService.UnPublish(content, userId);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

    }
}
