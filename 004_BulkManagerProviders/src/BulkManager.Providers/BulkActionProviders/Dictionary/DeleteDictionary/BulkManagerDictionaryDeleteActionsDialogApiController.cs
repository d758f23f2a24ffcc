/*
 * Drives the dictionary delete dialog. Initialize builds the model from the selected ids, with
 * localized name and intro taken from a fresh DeleteDictionaryBulkAction. Execute queues a new
 * DeleteDictionaryBulkAction on the shared queue repository singleton under the model's Id, for
 * the current user.
 */
using System.Collections.Generic;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using Umbraco.Web;
using Umbraco.Web.Mvc;
using BulkManager.UI.Controller;

namespace BulkManager.Providers.BulkActionProviders.Dictionary.DeleteDictionary
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerDictionaryDeleteActionsDialogApiController : ActionDialogApiController<DeleteDictionaryDialogModel>
    {
        public BulkManagerDictionaryDeleteActionsDialogApiController()
        {
        }

        public override DeleteDictionaryDialogModel Execute(DeleteDictionaryDialogModel model)
        {
            // No options are copied from the model, since the dialog has none; UpdateUI is set on
            // the model handed back.
            model.UpdateUI = true;
            var deleteAction = new DeleteDictionaryBulkAction();
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, deleteAction, model.SelectedItems,this.Security.GetUserId());
            return model;
        }

        public override DeleteDictionaryDialogModel Initialize(List<string> selectedItems)
        {
            var deleteAction = new DeleteDictionaryBulkAction();
            var model = new DeleteDictionaryDialogModel { PageName = TranslationHelper.Localize(deleteAction.NameKey), Intro = TranslationHelper.Localize(deleteAction.IntroKey), SelectedItems = selectedItems };
            return model;
        }
    }
}
