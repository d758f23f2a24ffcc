/*
 * Backs the delete-content dialog. Initialize fills the model with the delete action's localized
 * name and intro and the chosen items. Execute copies the permanent-delete choice into a
 * DeleteContentBulkAction and starts it on the shared queue repository with the model id, the
 * selected items and the current user id.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteContent
{
    /// <summary>
    /// The bulkmanager content delete actions dialog api controller.
    /// </summary>
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerContentDeleteActionsDialogApiController : ActionDialogApiController<DeleteDialogModel>
    {
        #region Public Methods and Operators


        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="DeleteDialogModel"/>.</returns>
        public override DeleteDialogModel Execute(DeleteDialogModel model)
        {
            // Execute checks nothing before queueing, so every submitted model is started,
            // whatever PermanentDelete holds.
            model.UpdateUI = true;

            // PermanentDelete decides whether DeleteContentBulkAction deletes each node and its
            // children outright or moves it to the recycle bin.
            var bulkAction = new DeleteContentBulkAction { PermanentDelete = model.PermanentDelete};

            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());

            return model;
        }


        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <returns>The <see cref="DeleteDialogModel"/>.</returns>
        public override DeleteDialogModel Initialize(System.Collections.Generic.List<string> selectedItems)
        {
            var action = new DeleteContentBulkAction();
            var model = new DeleteDialogModel
            {
                PageName = TranslationHelper.Localize(action.NameKey),
                Intro = TranslationHelper.Localize(action.IntroKey),
                SelectedItems = selectedItems
            };

            return model;
        }

        #endregion
    }
}
