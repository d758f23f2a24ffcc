/*
 * Backs the copy-content dialog. Initialize builds the first model with a localized title and
 * intro, the chosen items and one copy. Validate adds a localized message when the target location
 * is missing or the copy count is below one. Execute runs Validate first, and only when it passes
 * builds a CopyContentBulkAction from the model. It then hands that action, the model id, the
 * selected items and the current user id to the shared queue repository.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.CopyContent
{
    /// <summary>
    /// The bulkmanager content copy actions dialog api controller.
    /// </summary>
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerContenCopyActionsDialogApiController : ActionDialogApiController<CopyContentDialogModel>
    {
        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="CopyContentDialogModel"/>.</returns>
        public override CopyContentDialogModel Execute(CopyContentDialogModel model)
        {
            // An invalid model goes back as is, with its validation messages and with UpdateUI not
            // set, so nothing is queued.
            if (Validate(model).IsInValid)
            {
                return model;
            }

            model.UpdateUI = true;

            // An unpicked location has a null Id, which GetValueOrDefault turns into 0; Validate
            // has already rejected that case before this point.
            var bulkAction = new CopyContentBulkAction
            {
                TargetId = model.Location.Id.GetValueOrDefault(),
                RelateToOriginal = model.RelateToOriginal,
                NrOfCopies = model.NrOfCopies
            };

            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());

            return model;
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedItems">
        /// The selected items.
        /// </param>
        /// <returns>
        /// The <see cref="CopyContentDialogModel"/>.
        /// </returns>
        public override CopyContentDialogModel Initialize(System.Collections.Generic.List<string> selectedItems)
        {
            var action = new CopyContentBulkAction();
            // NrOfCopies starts at 1 so the default model passes the copy-count check in Validate.
            var model = new CopyContentDialogModel
            {
                PageName = TranslationHelper.Localize(action.NameKey),
                Intro = TranslationHelper.Localize(action.IntroKey),
                SelectedItems = selectedItems,
                NrOfCopies = 1
            };

            return model;
        }

        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The <see cref="CopyContentDialogModel"/>.</returns>
        public override CopyContentDialogModel Validate(CopyContentDialogModel model)
        {
            // Both checks run and each appends its own message, so a model with no location and 0
            // copies carries two messages.
            if (model.Location.Id.GetValueOrDefault() < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManager/targetLocationRequired"));
            }

            if (model.NrOfCopies < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManager/nrOfCopiesRequired"));
            }
            return model;
        }

        #endregion
    }
}
