/*
 * Adds the chosen member groups (Umbraco roles) to each selected member, and can first strip every
 * group the member already holds. The assign-groups dialog controller sets GroupsToAssign and
 * DeleteOldGroupsFirst on a fresh instance before queuing it. Both therefore have to be set before
 * Execute runs. Each member is handled with separate role-service calls.
 */
using BulkManager.Extensions.Helpers;
using System;
using System.Collections.Generic;
using BulkManager.UI.Model;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Extensions;
using BulkManager.UI.Model.Fields;
using BulkManager.Core.BaseTypes;
using System.Linq;
using System.Web;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using System.Linq.Expressions;
using Umbraco.Core;
using Umbraco.Core.Logging;
using Umbraco.Core.Models;
using Umbraco.Core.Services;
using Umbraco.Core.Dictionary;
using Umbraco.Core.Manifest;
using Umbraco.Core.Models.Membership;
using Umbraco.Web;
using Umbraco.Web.Editors;
using Umbraco.Web.Mvc;
using Umbraco.Web.Routing;
using BulkManager.Core.Models;
using BulkManager.Core.Repositories.BulkActionQueue;
using Umbraco.Core.Xml;
using Newtonsoft.Json;

namespace BulkManager.Providers.BulkActionProviders.Member.AssignMemberGroup
{
    [BulkActionProviderAttribute(BulkManagerProviderId = "BulkManagerMemberProvider", IntroKey = "bulkManagerActionMemberAssignGroup_description", Id = "Member.AssignGroups", Icon = "icon-users", NameKey = "bulkManagerActionMemberAssignGroup_name", ControllerRoute = "BulkManagerAssignMemberGroupActionsDialogApi", SortOrder = 20)]
    public class AssignMemberGroupBulkAction : BulkActionProvider
    {
        /// <summary>
        /// Group names, not ids; Execute passes them to AssignRoles as an array for one member at a
        /// time.
        /// </summary>
        private List<string> _groupsToAssign;
        /// <summary>
        /// When true, the member's current roles are dissociated before the assignment, so the
        /// member ends up in exactly GroupsToAssign.
        /// </summary>
        private bool _deleteoldgroupsfirst;

        public AssignMemberGroupBulkAction()
        {

        }

        /// <summary>
        /// Example: a member in groups A and B, with GroupsToAssign [B, C]. With
        /// DeleteOldGroupsFirst true, A and B are removed and then B and C are assigned, leaving B
        /// and C. With it false, the member ends up in A, B and C. Ids with no member are skipped.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (var id in selected)
            {
                try
                {
                    var member = ContextHelper.Services.MemberService.GetById(id.ToInt());
                    if (member == null) continue;
                    // Set for every member before any role change, so after the loop it names the
                    // last member found, even if that member's role calls failed.
                    item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("content/bulkManagerActionMemberAssignGroup_successlog"), member.Name);

                    if(DeleteOldGroupsFirst)
                    {
                        // Current roles are looked up by username, while DissociateRoles and
                        // AssignRoles take the numeric member id.
                        String[] currentRoles = ContextHelper.Services.MemberService.GetAllRoles(member.Username).ToArray();

                        ContextHelper.Services.MemberService.DissociateRoles(new int[]
                        {
                            member.Id
                        }, currentRoles);
                    }

                    ContextHelper.Services.MemberService.AssignRoles(new int[]
                    {
                        member.Id
                    }, this.GroupsToAssign.ToArray());
                }
                catch (InvalidOperationException ex)
                {
                    // Only InvalidOperationException is logged here, with the raw id string, and
                    // the loop then continues with the next id.
                    LogHelper.LogError<AssignMemberGroupBulkAction>(string.Format("Could not assign the groups of member {0}", id), ex);
                }
            }
        }

        public List<string> GroupsToAssign
        {
            get { return _groupsToAssign; }
            set { _groupsToAssign = value; }
        }

        public bool DeleteOldGroupsFirst
        {
            get { return _deleteoldgroupsfirst; }
            set { _deleteoldgroupsfirst = value; }
        }
    }
}
