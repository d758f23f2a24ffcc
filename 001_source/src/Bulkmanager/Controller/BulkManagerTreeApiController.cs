/*
 * Serves the bulk manager branch of the developer tree: one node per provider, and under each
 * provider the current user's saved state items. GetTreeNodes picks the level from the node id.
 * Ids starting with "bulkmanagerprovider-" list saved items, and any other id lists providers by
 * SortOrder. Both levels build their nodes through the public CreateTreeNode overload. Saved item
 * ids have the form "bulkmanagersaveditem-{guid}", which DeleteTreeNode strips back to the state
 * Guid.
 */
using System;
using System.Linq;
using System.Net.Http.Formatting;
using System.Web.Http;
using Umbraco.Core.Models.EntityBase;
using Umbraco.Web.Mvc;
using Umbraco.Web.Trees;
using Umbraco.Web.Models.Trees;
using umbraco.BusinessLogic.Actions;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Helpers;
using BulkManager.Core.Models;
using BulkManager.Core.Repositories.BulkManager;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.BulkManager;

namespace Bulkmanager.Controller
{
    [PluginController("bulkmanager")]
    [Umbraco.Web.Trees.Tree("developer", "bulkmanager", "Bulkmanager", "icon-folder", "icon-folder-open", true, 99)]
    public class BulkManagerTreeApiController : TreeController
    {
        protected override TreeNodeCollection GetTreeNodes(string id, FormDataCollection queryStrings)
        {
            // Provider nodes carry this prefix, so expanding a provider lands here; the root and
            // any other id fall through to the provider list.
            if (id.StartsWith("bulkmanagerprovider-"))
            {
                return GetSavedNodes(id, queryStrings);
            }
            return GetBulkmanagerProviders(queryStrings);
        }
        protected override MenuItemCollection GetMenuForNode(string id, FormDataCollection queryStrings)
        {
            var menu = new MenuItemCollection();
            // Every node is offered Delete, but provider nodes never show it because
            // CreateTreeNode clears their MenuUrl.
            menu.Items.Add<ActionDelete>("Delete");
            return menu;
        }

        private TreeNodeCollection GetBulkmanagerProviders(FormDataCollection queryStrings)
        {
            //Create an empty TreeNodeCollection
            var nodes = new TreeNodeCollection();
            var repo = SingleTon<BulkManagerRepository>.Instance;

            //Get all BulkManagerProviders
            var providers = repo.GetAll().OrderBy(provider => provider.SortOrder).ToList();
            foreach (var provider in providers)
            {
                // The expand arrow depends on the current user having at least one saved state for
                // this provider.
                var hasChildren = HasSavedNodes(provider);
                nodes.Add(CreateTreeNode($"bulkmanagerprovider-{provider.Id}", "bulkmanager", queryStrings, provider.Name, provider.Icon, RouteHelper.RenderAngularRoute("manage", provider.Id), false, hasChildren));
            }

            return nodes;
        }

        private bool HasSavedNodes(BulkManagerProvider provider)
        {
            var userId = Security.CurrentUser.Id;
            return StateHelper.GetStateItems(provider.Id, userId).Any();
        }
        private TreeNodeCollection GetSavedNodes(string id, FormDataCollection queryStrings)
        {
            // Takes the segment after the first dash, e.g. "bulkmanagerprovider-42" gives "42".
            var providerId = id.Split('-')[1];

            //Find provider by id:
            var repo = SingleTon<BulkManagerRepository>.Instance;

            var provider = repo.Single(providerId);

            return GetSavedNodes(provider, queryStrings);
        }
        private TreeNodeCollection GetSavedNodes(BulkManagerProvider provider, FormDataCollection queryStrings)
        {
            var userId = Security.CurrentUser.Id;
            var nodes = new TreeNodeCollection();

            // Under a trial license the provider expands to an empty list.
            if (!ProductLicense.Instance.IsTrial())
            {
                foreach (var stateItem in StateHelper.GetStateItems(provider.Id, userId))
                {
                    // The route joins the provider and state ids with a double underscore, e.g.
                    // provider 42 and state g give "42__g".
                    nodes.Add(CreateTreeNode(
                        $"bulkmanagersaveditem-{stateItem.Id}",
                        $"bulkmanagerprovider-{provider.Id}",
                        queryStrings,
                        stateItem.Name,
                        provider.Icon,
                        RouteHelper.RenderAngularRoute("manage", $"{provider.Id}__{stateItem.Id}"),
                        true));
                }
            }
            return nodes;
        }
        [HttpGet]
        public void DeleteTreeNode(string id)
        {
            var stateId = Guid.Empty;
            // If the rest is not a Guid, stateId stays Guid.Empty and nothing is deleted.
            Guid.TryParse(id.AsString().Replace("bulkmanagersaveditem-", string.Empty), out stateId);

            if (stateId != Guid.Empty)
            {
                StateHelper.Delete(stateId);
            }
        }
        public TreeNode CreateTreeNode(string id, string parentId, FormDataCollection queryStrings, string title, string icon, string routePath, bool hasmenu, bool hasChildren = false)
        {
            var childnode = base.CreateTreeNode(id, parentId, queryStrings, title, icon, routePath);
            childnode.HasChildren = hasChildren;

            // An empty route swaps the click for a no-op script so selecting the node does not
            // navigate.
            if (string.IsNullOrWhiteSpace(routePath))
            {
                //Disable default navigation
                childnode.AdditionalData["jsClickCallback"] = "javascript:void(0);";
            }
            if (!hasmenu)
            {
                // Clearing MenuUrl keeps the tree from loading a context menu for this node.
                childnode.MenuUrl = string.Empty;
            }
            return childnode;
        }
    }

}
