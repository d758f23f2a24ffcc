/*
 * Drives the assign-groups dialog. Initialize lists every member group as a selectable item.
 * Validate adds a message when no group is selected. Execute copies the selected group names and
 * the remove-current flag onto a new AssignMemberGroupBulkAction and queues it over the selected
 * member ids with the dialog id and the current user.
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
using System.Linq;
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

namespace BulkManager.Providers.BulkActionProviders.Member.AssignMemberGroup
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerAssignMemberGroupActionsDialogApiController : ActionDialogApiController<AssignMemberGroupDialogModel>
    {
        public override AssignMemberGroupDialogModel Validate(AssignMemberGroupDialogModel model)
        {
            // When the Groups field's SelectedItems is empty, a localized message is added to
            // ValidationMessages. The model is returned either way, with the messages attached.
            if (!model.Groups.SelectedItems.IsAny<ListItem>())
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("content/bulkManagerActionMemberAssignGroup_groupnotselected"));
            }

            return model;
        }

        public override AssignMemberGroupDialogModel Execute(AssignMemberGroupDialogModel model)
        {
            model.UpdateUI = true;
            AssignMemberGroupBulkAction action = new AssignMemberGroupBulkAction();
            // RemoveCurrent becomes DeleteOldGroupsFirst, so a ticked box makes the action clear
            // all of a member's existing groups before assigning.
            action.DeleteOldGroupsFirst = model.RemoveCurrent;
            // Takes Name from each ListItem whose Selected is true. Initialize set both Name and
            // Value to the group name, so the action gets group names. Example: Editors, Staff and
            // VIP listed, with Staff and VIP ticked, gives [Staff, VIP].
            action.GroupsToAssign = model.Groups.ListItems.Where(o => o.Selected == true).Select(o => o.Name).ToList();
            SingleTon<BulkActionQueueRepository>.Instance.Start(model.Id, action, model.SelectedItems, Security.GetUserId());

            return model;
        }

        public override AssignMemberGroupDialogModel Initialize(List<string> selectedItems)
        {
            // Created only to read NameKey and IntroKey for the page title and intro.
            AssignMemberGroupBulkAction action = new AssignMemberGroupBulkAction();
            AssignMemberGroupDialogModel dialogModel = new AssignMemberGroupDialogModel();
            dialogModel.PageName = TranslationHelper.Localize(action.NameKey);
            dialogModel.Intro = TranslationHelper.Localize(action.IntroKey);
            dialogModel.SelectedItems = selectedItems;

            // Every member group becomes a ListItem whose Name and Value are both the group name,
            // placed in column 1. The items are sorted by name after projection and appended to
            // the Groups field's existing list.
            dialogModel.Groups.ListItems.AddRange(ContextHelper.Services.MemberGroupService.GetAll().Select(o => new ListItem()
            {
                Name = o.Name,
                Value = o.Name,
                Column = 1
            }).OrderBy(o => o.Name).ToList());

            return dialogModel;
        }
    }
}
