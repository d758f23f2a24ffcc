/*
 * Locks each selected member by setting its locked-out property to 1 and saving it, as a bulk
 * action for the member provider. Execute resolves each id, skips ids with no member, writes a
 * localized status line, then updates the property if the member type has it. IsSupported switches
 * the action off under a trial licence.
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

namespace BulkManager.Providers.BulkActionProviders.Member.Lock
{
    /// <summary>
    /// SortOrder 40 places lock after approve (30) and before unlock (50). ControllerRoute matches
    /// the lock dialog controller's name without its suffix.
    /// </summary>
    [BulkActionProvider(BulkManagerProviderId = "BulkManagerMemberProvider", IntroKey = "bulkManagerActionMemberLock_intro", Id = "Member.Lock", Icon = "icon-lock", NameKey = "bulkManagerActionMemberLock_name", ControllerRoute = "BulkManagerMemberLockActionsDialogApi", UseMenuSeparator = true, SortOrder = 40)]
    public class LockMemberBulkAction : BulkActionProvider
    {
        public LockMemberBulkAction()
        {

        }
        

        /// <summary>
        /// Per id: parse with ToInt, fetch, skip if null, set the status, set the property and
        /// save. InvalidOperationException is logged and skipped. Any other exception ends the
        /// loop.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (var id in selected)
            {
                try
                {
                    var member = ContextHelper.Services.MemberService.GetById(id.ToInt());
                    if (member == null) continue;
                    // Set before the property check, so a member whose type lacks the locked-out
                    // property is still named even though it is not saved.
                    item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("content/bulkManagerActionMemberLock_successlog"), member.Name);
                    var property = member.Properties[Core.Constants.Properties.MemberProperties.LockedOutPropertyAlias];
                    // Without the locked-out property alias on the member type, nothing is written
                    // or saved for that member.
                    if (property != null)
                    {
                        // 1 marks the member locked out; the unlock action writes 0 to the same
                        // alias.
                        property.Value = 1;
                        ContextHelper.Services.MemberService.Save(member, true);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogHelper.LogError<LockMemberBulkAction>(string.Format("Could not lock member {0}", id), ex);
                }
            }
        }

        public override bool IsSupported
        {
            get
            {
                // Trial licences get false; every other licence state gets true.
                if (Core.ProductLicense.Instance.IsTrial())
                    return false;

                return true;
            }
        }
    }
}
