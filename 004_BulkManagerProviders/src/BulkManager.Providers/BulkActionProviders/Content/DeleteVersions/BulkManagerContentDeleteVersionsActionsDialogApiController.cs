/*
 * Backs the delete-versions dialog. Initialize builds the model with the action's localized name
 * and intro, a localized status intro and the chosen items. Execute copies VersionsToKeep into a
 * DeleteContentVersionsBulkAction and starts it on the shared queue repository under the model id
 * and the current user id.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteVersions
{
    /// <summary>
    /// The bulkmanager content delete versions actions dialog api controller.
    /// </summary>
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerContentDeleteVersionsActionsDialogApiController : ActionDialogApiController<DeleteVersionsDialogModel>
    {
        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="DeleteVersionsDialogModel"/>.</returns>
        public override DeleteVersionsDialogModel Execute(DeleteVersionsDialogModel model)
        {
            // Execute runs no validation, so a submitted value of 0 or below reaches the action as
            // entered.
            model.UpdateUI = true;

            // The action's VersionsToKeep setter raises anything below 1 to 1, so a submitted 0 or
            // -2 keeps one version.
            var bulkAction = new DeleteContentVersionsBulkAction { VersionsToKeep = model.VersionsToKeep };

            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());

            return model;
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <returns>The <see cref="DeleteVersionsDialogModel"/>.</returns>
        public override DeleteVersionsDialogModel Initialize(System.Collections.Generic.List<string> selectedItems)
        {
            var action = new DeleteContentVersionsBulkAction();
            // Unlike the copy, delete, move and publish dialogs here, this one also fills
            // StatusMessage at start from its own translation key.
            var model = new DeleteVersionsDialogModel
            {
                PageName = TranslationHelper.Localize(action.NameKey),
                Intro = TranslationHelper.Localize(action.IntroKey),
                StatusMessage = TranslationHelper.Localize("bulkManagerActionDeleteVersions_statusIntro"),
                SelectedItems = selectedItems
            };

            return model;
        }

        #endregion
    }
}
