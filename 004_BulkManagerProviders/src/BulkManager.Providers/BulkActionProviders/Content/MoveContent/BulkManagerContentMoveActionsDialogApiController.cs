/*
 * Backs the move-content dialog. Initialize fills the model with the move action's localized name
 * and intro and the chosen items, and Validate requires a picked target location. Execute
 * validates first and only then builds a MoveContentBulkAction that targets that location. It
 * starts the action on the shared queue repository with the model id, the selected items and the
 * current user id.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using BulkManager.UI.Model.Fields;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.MoveContent
{
    /// <summary>
    /// The bulkmanager content move actions dialog api controller.
    /// </summary>
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerContentMoveActionsDialogApiController : ActionDialogApiController<MoveDialogModel>
    {
        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="MoveDialogModel"/>.</returns>
        public override MoveDialogModel Execute(MoveDialogModel model)
        {
            // When Validate reports the model invalid, the model goes back with its messages and
            // without UpdateUI, and nothing is queued.
            if (Validate(model).IsInValid)
            {
                return model;
            }

            model.UpdateUI = true;

            // Validate has already ensured the Id is at least 1, so the 0 fallback of
            // GetValueOrDefault is not reached here.
            var bulkAction = new MoveContentBulkAction
            {
                TargetId = model.Location.Id.GetValueOrDefault()
            };
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());

            return model;
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <returns>The <see cref="MoveDialogModel"/>.</returns>
        public override MoveDialogModel Initialize(System.Collections.Generic.List<string> selectedItems)
        {
            var action = new MoveContentBulkAction();
            var model = new MoveDialogModel
            {
                PageName = TranslationHelper.Localize(action.NameKey),
                Intro = TranslationHelper.Localize(action.IntroKey),
                SelectedItems = selectedItems
            };

            return model;
        }

        public override MoveDialogModel Validate(MoveDialogModel model)
        {
            // An unpicked location has a null Id, which GetValueOrDefault reads as 0; any Id below
            // 1 adds the localized target-location message.
            if (model.Location.Id.GetValueOrDefault() < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManager/targetLocationRequired"));
            }

            return model;
        }

        #endregion
    }
}
