/*
 * Holds the unapprove dialog's state and adds nothing to DialogPageModel. The unapprove controller
 * fills in the page name, intro and selected ids in Initialize and reads them back in Execute.
 */
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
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
using BulkManager.Extensions.Extensions;
using Newtonsoft.Json;
using BulkManager.UI.Model.Fields;

namespace BulkManager.Providers.BulkActionProviders.Member.UnApprove
{
    public class UnApproveMemberDialogModel : DialogPageModel
    {
        public UnApproveMemberDialogModel()
        {
        }
    }
}
