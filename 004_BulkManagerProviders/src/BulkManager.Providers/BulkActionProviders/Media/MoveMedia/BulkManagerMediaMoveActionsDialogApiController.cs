/*
 * Drives the media move dialog. Initialize fills in localized texts, the selection and an Image
 * picker. Validate flags a missing target. Execute passes the picked id to a MoveMediaBulkAction,
 * which it queues under the model's Id for the current user.
 */
using System.Collections.Generic;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Model.Fields;
using Umbraco.Web;
using Umbraco.Web.Mvc;
using BulkManager.UI.Controller;

namespace BulkManager.Providers.BulkActionProviders.Media.MoveMedia
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerMediaMoveActionsDialogApiController : ActionDialogApiController<MoveMediaDialogModel>
    {
        public BulkManagerMediaMoveActionsDialogApiController()
        {
        }

        public override MoveMediaDialogModel Validate(MoveMediaDialogModel model)
        {
            // A null Id counts as 0, so an empty picker and any Id below 1 add the localized
            // message.
            if ((model.Location.Id ?? 0) < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerMoveSelectTargetValidationText"));
            }

            return model;
        }

        public override MoveMediaDialogModel Execute(MoveMediaDialogModel model)
        {
            model.UpdateUI = true;
            // A null Location.Id becomes a TargetId of 0.
            var moveAction = new MoveMediaBulkAction() { TargetId = model.Location.Id ?? 0 };
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, moveAction, model.SelectedItems, this.Security.GetUserId());
            return model;
        }

        public override MoveMediaDialogModel Initialize(List<string> selectedItems)
        {
            var moveAction = new MoveMediaBulkAction();
            var model = new MoveMediaDialogModel { PageName = TranslationHelper.Localize(moveAction.NameKey), Intro = TranslationHelper.Localize(moveAction.IntroKey), SelectedItems = selectedItems, Location = new PickerInfoModel() { ContentType = ContentTypeEnum.Image } };
            return model;
        }
    }
}
