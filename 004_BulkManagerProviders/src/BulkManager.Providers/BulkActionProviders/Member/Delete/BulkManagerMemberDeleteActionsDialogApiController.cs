/*
 * Serves the delete-members dialog. Initialize builds the confirmation model with the localized
 * page name, the intro and the selected ids. Execute takes the posted model and queues a new
 * DeleteMemberBulkAction over its SelectedItems, keyed by the dialog id and run as the current
 * backoffice user. The class name without Controller matches the delete action's ControllerRoute.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Models;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using Umbraco.Core;
using Umbraco.Core.Dictionary;
using Umbraco.Core.Logging;
using Umbraco.Core.Manifest;
using Umbraco.Core.Models;
using Umbraco.Core.Models.Membership;
using Umbraco.Core.Services;
using Umbraco.Web;
using Umbraco.Web.Editors;
using Umbraco.Web.Mvc;
using Umbraco.Web.Routing;

namespace BulkManager.Providers.BulkActionProviders.Member.Delete
{
    [BulkManagerController]
    [PluginController("bulkmanager")]
    public class BulkManagerMemberDeleteActionsDialogApiController : ActionDialogApiController<DeleteMemberDialogModel>
    {

        public override DeleteMemberDialogModel Execute(DeleteMemberDialogModel model)
        {
            // Only UpdateUI changes on the returned model; the deletions are handed to the shared
            // queue repository together with model.Id, the selected ids and the user id.
            model.UpdateUI = true;
            DeleteMemberBulkAction action = new DeleteMemberBulkAction();
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, action, model.SelectedItems, Security.GetUserId());

            return model;
        }

        public override DeleteMemberDialogModel Initialize(List<string> selectedItems)
        {
            // The action is created only so its NameKey and IntroKey can be localized for the
            // dialog.
            DeleteMemberBulkAction action = new DeleteMemberBulkAction();
            DeleteMemberDialogModel dialogModel = new DeleteMemberDialogModel();
            dialogModel.PageName = TranslationHelper.Localize(action.NameKey);
            dialogModel.Intro = TranslationHelper.Localize(action.IntroKey);
            dialogModel.SelectedItems = selectedItems;

            return dialogModel;
        }
    }
}
