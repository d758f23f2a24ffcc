// Stand-in for Umbraco 7's legacy API (umbraco.library, umbraco.GlobalSettings, the tree actions).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Umbraco.Core;

namespace umbraco
{
    public static class library
    {
        /// <summary>The URL of a published document: the url-names of its ancestors below the top level.</summary>
        public static string NiceUrl(int nodeID)
        {
            var database = ApplicationContext.Current.DatabaseContext.Database;
            var path = database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", nodeID);
            if (string.IsNullOrEmpty(path) || database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId = @0 AND published = 1", nodeID) == 0)
            {
                return "#";
            }
            var segments = path.Split(',').Select(int.Parse).Where(id => id > 0).Skip(1)
                .Select(id => database.ExecuteScalar<string>("SELECT text FROM umbracoNode WHERE id = @0", id))
                .Select(name => Regex.Replace(name.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-'));
            return "/" + string.Concat(segments.Select(s => s + "/"));
        }

        public static string StripHtml(string text)
        {
            return text == null ? null : Regex.Replace(text, "<[^>]*>", string.Empty);
        }
    }

    public static class GlobalSettings
    {
        /// <summary>
        /// A fixed value that keeps the leading ~, whereas Umbraco reads the umbraco path from
        /// configuration and resolves it to a site path such as /umbraco.
        /// </summary>
        public static string Path => "~/umbraco";

        /// <summary>The stand-in host runs in full trust.</summary>
        public static AspNetHostingPermissionLevel ApplicationTrustLevel => AspNetHostingPermissionLevel.Unrestricted;
    }
}

namespace umbraco.interfaces
{
    public interface IAction
    {
        string Alias { get; }
        string Icon { get; }
    }
}

namespace umbraco.BusinessLogic.Actions
{
    public class ActionDelete : umbraco.interfaces.IAction
    {
        public string Alias => "delete";
        public string Icon => "delete";
    }
}
