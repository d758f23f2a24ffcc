/*
 * Drives the dictionary move dialog. Initialize fills in localized texts and the selection.
 * Validate adds a localized message when no target has been picked. Execute runs Validate first,
 * and only on a valid model queues a MoveDictionaryBulkAction carrying the chosen target id for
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

namespace BulkManager.Providers.BulkActionProviders.Dictionary.MoveDictionary
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerDictionaryMoveActionsDialogApiController : ActionDialogApiController<MoveDictionaryDialogModel>
    {
        public BulkManagerDictionaryMoveActionsDialogApiController()
        {
        }

        public override MoveDictionaryDialogModel Validate(MoveDictionaryDialogModel model)
        {
            // A null Id counts as 0, so an empty picker fails just like any id of 0 or below; for
            // example, a null Id gives 0 < 1 and adds the message.
            if ((model.Location.Id ?? 0) < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerMoveSelectTargetValidationText"));
            }

            return model;
        }

        public override MoveDictionaryDialogModel Execute(MoveDictionaryDialogModel model)
        {
            // An invalid model is returned at once without setting UpdateUI or queuing anything,
            // so its validation messages go back to the caller.
            if (Validate(model).IsInValid)
            {
                return model;
            }

            model.UpdateUI = true;
            // Validation has passed at this point, so Id is at least 1 and the ?? 0 fallback does
            // not apply.
            var moveAction = new MoveDictionaryBulkAction() { TargetId = model.Location.Id ?? 0 };
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, moveAction, model.SelectedItems, this.Security.GetUserId());
            return model;
        }

        public override MoveDictionaryDialogModel Initialize(List<string> selectedItems)
        {
            var moveAction = new MoveDictionaryBulkAction();
            var model = new MoveDictionaryDialogModel { PageName = TranslationHelper.Localize(moveAction.NameKey), Intro = TranslationHelper.Localize(moveAction.IntroKey), SelectedItems = selectedItems };
            return model;
        }
    }
}
