/*
 * Drives the unpublish dialog. Initialize builds the dialog model from the selected ids, taking
 * its localized title and intro from a fresh UnPublishBulkAction. Execute queues a new
 * UnPublishBulkAction on the shared BulkActionQueueRepository singleton under the model's Id, for
 * the current back-office user.
 */
using System.Collections.Generic;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using Umbraco.Web;
using Umbraco.Web.Mvc;
using BulkManager.UI.Controller;

namespace BulkManager.Providers.BulkActionProviders.Content.UnpublishContent
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerContentUnPublishActionsDialogApiController : ActionDialogApiController<UnpublishDialogModel>
    {
        public BulkManagerContentUnPublishActionsDialogApiController()
        {
        }

        public override UnpublishDialogModel Execute(UnpublishDialogModel model)
        {
            // The dialog carries no options, so the action is queued as constructed; the model
            // goes back to the caller with UpdateUI set.
            model.UpdateUI = true;
            var unpublishAction = new UnPublishBulkAction();
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, unpublishAction, model.SelectedItems, this.Security.GetUserId());
            return model;
        }

        public override UnpublishDialogModel Initialize(List<string> selectedItems)
        {
            var unpublishAction = new UnPublishBulkAction();
            var model = new UnpublishDialogModel { PageName = TranslationHelper.Localize(unpublishAction.NameKey), Intro = TranslationHelper.Localize(unpublishAction.IntroKey), SelectedItems = selectedItems };
            return model;
        }
    }
}
