/*
 * Sets the approved property to 1 on each selected member and saves it, as a bulk action listed
 * under the member provider. Execute walks the id strings, skips ids that resolve to no member,
 * and writes a localized status line into the shared BulkActionItem before changing anything.
 * IsSupported hides the action under a trial licence. The approve dialog controller builds an
 * instance and hands it, with the selected ids, to the queue repository.
 */
using BulkManager.Extensions.Helpers;
using System;
using System.Collections.Generic;
using BulkManager.UI.Model;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Extensions;
using BulkManager.UI.Model.Fields;
using BulkManager.Core.BaseTypes;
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
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkmanagerFilterProviders.Models;

namespace BulkManager.Providers.BulkActionProviders.Member.Approve
{
    /// <summary>
    /// BulkManagerProviderId ties the action to the member provider. NameKey and IntroKey are the
    /// keys the dialog controller localizes for the page title and intro. ControllerRoute equals
    /// the approve controller's class name without its Controller suffix. SortOrder 30 places it
    /// between assign groups (20) and lock (40).
    /// </summary>
    [BulkActionProviderAttribute(BulkManagerProviderId = "BulkManagerMemberProvider", IntroKey = "bulkManagerActionMemberApprove_intro", Id = "Member.Approve", Icon = "icon-checkbox", NameKey = "bulkManagerActionMemberApprove_name", ControllerRoute = "BulkManagerMemberApproveActionsDialogApi", UseMenuSeparator = true, SortOrder = 30)]
    public class ApproveMemberBulkAction : BulkActionProvider
    {
        public ApproveMemberBulkAction()
        {

        }

        /// <summary>
        /// Each id is parsed with ToInt and looked up one at a time. Only InvalidOperationException
        /// is caught and logged for that id, after which the loop moves on. Any other exception
        /// type leaves the method, and the remaining ids are not processed.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (var id in selected)
            {
                try
                {
                    var member = ContextHelper.Services.MemberService.GetById(id.ToInt());
                    if (member == null) continue;
                    // The status message is overwritten for every member found, so after the loop
                    // it names the last one. It is set before the property check and the save, so
                    // it also names a member that is then skipped or whose save throws.
                    item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("content/bulkManagerActionMemberApprove_successlog"), member.Name);
                    var property = member.Properties[Core.Constants.Properties.MemberProperties.ApprovedPropertyAlias];
                    // A member type without the approved property alias yields null here, and that
                    // member is left unchanged and unsaved.
                    if (property != null)
                    {
                        // 1 marks the member approved; the lock action writes 1 to the locked-out
                        // property the same way.
                        property.Value = 1;
                        ContextHelper.Services.MemberService.Save(member, true);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogHelper.LogError<ApproveMemberBulkAction>(string.Format("Could not approve member {0}", id), ex);
                }
            }
        }

        /// <summary>
        /// Returns false only when the product licence reports a trial, and true in every other
        /// case.
        /// </summary>
        public override bool IsSupported
        {
            get
            {
                if (Core.ProductLicense.Instance.IsTrial())
                    return false;

                return true;
            }
        }
    }
}
