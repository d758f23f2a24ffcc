/*
 * Drives the media copy dialog. Initialize seeds the model with localized texts, the selection, an
 * Image picker and a copy count of one. Validate adds a message when no target has been picked or
 * when the copy count is below one. Execute copies the target id, the relation flag and the copy
 * count onto a CopyMediaBulkAction and queues it under the model's Id for the current user.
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

namespace BulkManager.Providers.BulkActionProviders.Media.CopyMedia
{
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerMediaCopyActionsDialogApiController : ActionDialogApiController<CopyMediaDialogModel>
    {


        public BulkManagerMediaCopyActionsDialogApiController()
        {
        }

        public override CopyMediaDialogModel Validate(CopyMediaDialogModel model)
        {
            // A null Id is treated as 0, so an empty picker fails. Both checks always run, so an
            // empty picker combined with 0 copies adds two messages.
            if ((model.Location.Id ?? 0) < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerCopySelectTargetValidationText"));
            }
            // A count of 0 or any negative count is rejected.
            if (model.NrOfCopies < 1)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerCopyNumberValidationText"));
            }

            return model;
        }


        public override CopyMediaDialogModel Execute(CopyMediaDialogModel model)
        {
            model.UpdateUI = true;
            // A null Location.Id becomes a TargetId of 0.
            var copyAction = new CopyMediaBulkAction { TargetId = model.Location.Id ?? 0, RelateToOriginal = model.RelateToOriginal, NrOfCopies = model.NrOfCopies };
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, copyAction, model.SelectedItems, this.Security.GetUserId());
            return model;
        }

        public override CopyMediaDialogModel Initialize(List<string> selectedItems)
        {
            var copyAction = new CopyMediaBulkAction();
            // NrOfCopies starts at 1, so the untouched default passes the copy-count check in
            // Validate.
            var model = new CopyMediaDialogModel { PageName = TranslationHelper.Localize(copyAction.NameKey), Intro = TranslationHelper.Localize(copyAction.IntroKey), SelectedItems = selectedItems, Location = new PickerInfoModel { ContentType = ContentTypeEnum.Image }, NrOfCopies = 1 };
            return model;
        }
    }
}
