/*
 * Deletes each selected member through Umbraco's member service, as a bulk action for the member
 * provider. Execute resolves each id string to a member, skips ids with no match, records a
 * localized status line naming the member, then deletes it. IsSupported keeps the action off under
 * a trial licence.
 */
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;
using System;
using System.Collections.Generic;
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
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.Attributes;

namespace BulkManager.Providers.BulkActionProviders.Member.Delete
{
    /// <summary>
    /// SortOrder 80 is the highest among these member actions, and UseMenuSeparator is set. The
    /// intro key is the one named introWithoutPermanent, and the name key is shared with other
    /// delete actions through its generic bulkManagerActionDelete prefix.
    /// </summary>
    [BulkActionProvider(BulkManagerProviderId = "BulkManagerMemberProvider", IntroKey = "bulkManagerActionDelete_introWithoutPermanent", Id = "Member.Delete", Icon = "icon-delete", NameKey = "bulkManagerActionDelete_name", ControllerRoute = "BulkManagerMemberDeleteActionsDialogApi", UseMenuSeparator = true, SortOrder = 80)]
    public class DeleteMemberBulkAction : BulkActionProvider
    {
        public DeleteMemberBulkAction()
        {

        }
        

        /// <summary>
        /// Ids that don't resolve to a member are skipped without logging.
        /// InvalidOperationException is logged per id and the loop continues. Other exception types
        /// escape and stop the remaining ids.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (var id in selected)
            {
                try
                {
                    var member = ContextHelper.Services.MemberService.GetById(id.ToInt());
                    if (member == null) continue;
                    // Written before the delete, so the message names the member even if the
                    // delete then throws; after the loop it holds the last member found.
                    item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("content/bulkManagerActionDelete_successlog"), member.Name);
                    ContextHelper.Services.MemberService.Delete(member);
                }
                catch (InvalidOperationException ex)
                {
                    LogHelper.LogError<DeleteMemberBulkAction>(string.Format("Could not delete member {0}", id), ex);
                }
            }
        }

        /// <summary>
        /// False only under a trial licence; true otherwise.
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
