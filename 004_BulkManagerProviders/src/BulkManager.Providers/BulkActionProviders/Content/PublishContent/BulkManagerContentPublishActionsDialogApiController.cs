/*
 * Backs the publish-content dialog. Initialize fills the model with the publish action's localized
 * name and intro and the chosen items. Execute copies the two checkbox choices into a
 * PublishBulkAction and starts it on the shared queue repository with the model id, the selected
 * items and the current user id.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.PublishContent
{
    /// <summary>
    /// The bulkmanager content Publish actions dialog api controller.
    /// </summary>
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerContentPublishActionsDialogApiController : ActionDialogApiController<PublishDialogModel>
    {
        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="PublishDialogModel"/>.</returns>
        public override PublishDialogModel Execute(PublishDialogModel model)
        {
            // Execute checks nothing before queueing, so every submitted model is started and
            // flagged for a UI update.
            model.UpdateUI = true;

            // The dialog's IncludeChildren value is stored in the action's PublishChildren
            // property, while IncludeUnpublished keeps its name.
            var bulkAction = new PublishBulkAction { IncludeUnpublished = model.IncludeUnpublished, PublishChildren = model.IncludeChildren};

            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());

            return model;
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <returns>The <see cref="PublishDialogModel"/>.</returns>
        public override PublishDialogModel Initialize(System.Collections.Generic.List<string> selectedItems)
        {
            // This instance only supplies NameKey and IntroKey for localization; Execute builds
            // its own action to queue.
            var action = new PublishBulkAction();
            var model = new PublishDialogModel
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
