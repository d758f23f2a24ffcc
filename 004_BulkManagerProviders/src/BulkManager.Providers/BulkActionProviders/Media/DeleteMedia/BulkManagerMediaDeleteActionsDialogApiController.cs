/*
 * Drives the media delete dialog. Initialize builds the model from the selection, with localized
 * texts taken from a fresh DeleteMediaBulkAction. Execute copies the permanent-delete choice onto
 * a new action and queues it under the model's Id for the current user.
 */
using System.Collections.Generic;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using Umbraco.Web;
using Umbraco.Web.Mvc;
using BulkManager.UI.Controller;

namespace BulkManager.Providers.BulkActionProviders.Media.DeleteMedia
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerMediaDeleteActionsDialogApiController : ActionDialogApiController<DeleteMediaDialogModel>
    {
        public BulkManagerMediaDeleteActionsDialogApiController()
        {
        }

        public override DeleteMediaDialogModel Execute(DeleteMediaDialogModel model)
        {
            model.UpdateUI = true;
            // The action uses PermanentDelete to choose between deleting outright and moving to
            // the recycle bin, so the dialog's choice must be copied here.
            var deleteAction = new DeleteMediaBulkAction() { PermanentDelete = model.PermanentDelete };
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, deleteAction, model.SelectedItems, this.Security.GetUserId());
            return model;
        }

        public override DeleteMediaDialogModel Initialize(List<string> selectedItems)
        {
            var deleteAction = new DeleteMediaBulkAction();
            var model = new DeleteMediaDialogModel { PageName = TranslationHelper.Localize(deleteAction.NameKey), Intro = TranslationHelper.Localize(deleteAction.IntroKey), SelectedItems = selectedItems };
            return model;
        }
    }
}
