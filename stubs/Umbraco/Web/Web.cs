// Stand-in for Umbraco 7's web layer (Umbraco.Web): the context of a back-office request with its
// signed-in user, the authorized Web API base controller, plug-in controller areas and trees.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Http;
using Newtonsoft.Json;
using Umbraco.Core;
using Umbraco.Core.Models.Membership;
using Umbraco.Web.Models.Trees;
using Umbraco.Web.Security;

namespace Umbraco.Web
{
    /// <summary>
    /// Current is one static value shared by every thread and request in this stub, whereas Umbraco
    /// keeps the context per request.
    /// </summary>
    public class UmbracoContext
    {
        public UmbracoContext(ApplicationContext application, WebSecurity security)
        {
            Application = application;
            Security = security;
        }

        /// <summary>The context of the current back-office request, set by the host.</summary>
        public static UmbracoContext Current { get; set; }

        public ApplicationContext Application { get; }

        public WebSecurity Security { get; }
    }
}

namespace Umbraco.Web.Security
{
    /// <summary>The back-office user that the host has signed in.</summary>
    public class WebSecurity
    {
        private readonly int userId;

        public WebSecurity(int userId)
        {
            this.userId = userId;
        }

        /// <summary>
        /// Gives the id passed to the constructor on every request, whereas Umbraco reads it from
        /// the signed-in back-office identity.
        /// </summary>
        public virtual int GetUserId()
        {
            return userId;
        }

        public IUser CurrentUser
        {
            get { return ApplicationContext.Current.Services.UserService.GetUserById(userId); }
        }
    }
}

namespace Umbraco.Web.WebApi
{
    /// <summary>
    /// Has no authorization filter, so actions of derived controllers run for any caller; Umbraco's
    /// class admits only signed-in back-office users.
    /// </summary>
    public abstract class UmbracoAuthorizedApiController : ApiController
    {
        public UmbracoContext UmbracoContext => UmbracoContext.Current;

        public WebSecurity Security => UmbracoContext.Current.Security;
    }
}

namespace Umbraco.Web.Mvc
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginControllerAttribute : Attribute
    {
        public PluginControllerAttribute(string areaName)
        {
            AreaName = areaName;
        }

        public string AreaName { get; }
    }
}

namespace Umbraco.Web.Trees
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TreeAttribute : Attribute
    {
        public TreeAttribute(string appAlias, string alias, string title, string iconClosed, string iconOpen, bool initialize, int sortOrder)
        {
            ApplicationAlias = appAlias;
            Alias = alias;
            Title = title;
            IconClosed = iconClosed;
            IconOpen = iconOpen;
            Initialize = initialize;
            SortOrder = sortOrder;
        }

        public string ApplicationAlias { get; }
        public string Alias { get; }
        public string Title { get; }
        public string IconClosed { get; }
        public string IconOpen { get; }
        public bool Initialize { get; }
        public int SortOrder { get; }
    }

    /// <summary>The back office asks a tree for its nodes (GetNodes) and a node's menu (GetMenu).</summary>
    public abstract class TreeController : Umbraco.Web.WebApi.UmbracoAuthorizedApiController
    {
        protected abstract TreeNodeCollection GetTreeNodes(string id, FormDataCollection queryStrings);

        protected abstract MenuItemCollection GetMenuForNode(string id, FormDataCollection queryStrings);

        [HttpGet]
        public TreeNodeCollection GetNodes(string id)
        {
            return GetTreeNodes(id, QueryStrings());
        }

        [HttpGet]
        public MenuItemCollection GetMenu(string id)
        {
            return GetMenuForNode(id, QueryStrings());
        }

        /// <summary>
        /// queryStrings is ignored here, so the menu and child-node URLs carry only the id; Umbraco
        /// adds the query strings to those URLs.
        /// </summary>
        public TreeNode CreateTreeNode(string id, string parentId, FormDataCollection queryStrings, string title, string icon, string routePath)
        {
            var controller = GetType().Name;
            controller = controller.EndsWith("Controller") ? controller.Substring(0, controller.Length - "Controller".Length) : controller;
            return new TreeNode(id, parentId)
            {
                Name = title,
                Icon = icon,
                RoutePath = routePath,
                MenuUrl = string.Format("/umbraco/backoffice/{0}/{1}/GetMenu?id={2}", Area(), controller, Uri.EscapeDataString(id)),
                ChildNodesUrl = string.Format("/umbraco/backoffice/{0}/{1}/GetNodes?id={2}", Area(), controller, Uri.EscapeDataString(id))
            };
        }

        private string Area()
        {
            var plugin = (Umbraco.Web.Mvc.PluginControllerAttribute)Attribute.GetCustomAttribute(GetType(), typeof(Umbraco.Web.Mvc.PluginControllerAttribute));
            return plugin != null ? plugin.AreaName : "UmbracoTrees";
        }

        private FormDataCollection QueryStrings()
        {
            return new FormDataCollection(Request != null ? Request.GetQueryNameValuePairs() : Enumerable.Empty<KeyValuePair<string, string>>());
        }
    }
}

namespace Umbraco.Web.Models.Trees
{
    public class TreeNode
    {
        public TreeNode(string nodeId, string parentId)
        {
            Id = nodeId;
            ParentId = parentId;
            AdditionalData = new Dictionary<string, object>();
        }

        [JsonProperty("id")] public string Id { get; }
        [JsonProperty("parentId")] public string ParentId { get; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("icon")] public string Icon { get; set; }
        [JsonProperty("routePath")] public string RoutePath { get; set; }
        [JsonProperty("hasChildren")] public bool HasChildren { get; set; }
        [JsonProperty("menuUrl")] public string MenuUrl { get; set; }
        [JsonProperty("childNodesUrl")] public string ChildNodesUrl { get; set; }
        [JsonProperty("metaData")] public IDictionary<string, object> AdditionalData { get; }
    }

    public class TreeNodeCollection : List<TreeNode>
    {
    }

    public class MenuItem
    {
        [JsonProperty("alias")] public string Alias { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("icon")] public string Icon { get; set; }
    }

    public class MenuItemList : List<MenuItem>
    {
        public MenuItem Add<T>(string name) where T : umbraco.interfaces.IAction, new()
        {
            var action = new T();
            var item = new MenuItem { Alias = action.Alias, Name = name, Icon = action.Icon };
            Add(item);
            return item;
        }
    }

    public class MenuItemCollection
    {
        public MenuItemCollection()
        {
            Items = new MenuItemList();
        }

        [JsonProperty("menuItems")] public MenuItemList Items { get; }
    }
}

namespace Umbraco.Web.Editors { internal static class NamespaceMarker { } }
namespace Umbraco.Web.Routing { internal static class NamespaceMarker { } }
