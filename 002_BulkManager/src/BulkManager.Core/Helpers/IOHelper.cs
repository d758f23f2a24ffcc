namespace BulkManager.Core.Helpers
{
    using System;
    using System.IO;
    using System.Web;

    using BulkManager.Core.Info;

    /// <summary>
    /// The io helper.
    /// </summary>
    public static class IOHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The format url.
        /// </summary>
        /// <param name="url">
        /// The url.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatUrl(string url)
        {
            return string.Format(
                "{0}://{1}{2}",
                HttpContext.Current.Request.Url.Scheme,
                HttpContext.Current.Request.ServerVariables["HTTP_HOST"],
                url);
        }

        /// <summary>
        /// The format plugin url.
        /// </summary>
        /// <param name="url">
        /// The url.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatPluginUrl(string url)
        {
            // One leading slash is removed because VirtualPathUtility.Combine returns a rooted
            // second path unchanged, which would drop the plugin folder.
            if (!string.IsNullOrWhiteSpace(url) && url.StartsWith("/"))
            {
                url = url.Remove(0, 1);
            }

            return VirtualPathUtility.Combine(PluginFolder, url);
        }

        /// <summary>
        /// The format umbraco url.
        /// </summary>
        /// <param name="url">
        /// The url.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatUmbracoUrl(string url)
        {
            // A leading slash is removed for the same reason as in FormatPluginUrl, so the result
            // stays under UmbracoFolder.
            if (!string.IsNullOrWhiteSpace(url) && url.StartsWith("/"))
            {
                url = url.Remove(0, 1);
            }

            return VirtualPathUtility.Combine(UmbracoFolder, url);
        }

        /// <summary>
        /// The format tree icon.
        /// </summary>
        /// <param name="icon">
        /// The icon.
        /// </param>
        /// <param name="legacyIcon">
        /// The legacy icon.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatTreeIcon(string icon, string legacyIcon)
        {
            return icon;
        }

        // SERVER Functions
        public static string MapPathPluginUrl(string url)
        {
            return HttpContext.Current.Server.MapPath(VirtualPathUtility.Combine(PluginFolder, url));
        }

        // Helpers

        /// <summary>
        /// Returns the config folder path.
        /// </summary>
        public static string ConfigFolder
        {
            get
            {
                return VirtualPathUtility.Combine(PluginFolder, "Config");
            }
        }

        /// <summary>
        /// Returns the plugin folder path.
        /// </summary>
        public static string PluginFolder
        {
            // When UmbracoVersionInfo.Current is at least 7.3.0 the folder is ~/App_Plugins,
            // otherwise ~/plugins. The result is app-relative, for example "/App_Plugins" at the
            // site root.
            get { return VirtualPathUtility.ToAbsolute(UmbracoVersionInfo.Current.IsGreaterOrEqual(new UmbracoVersionInfo("7.3.0")) ? "~/App_Plugins" : "~/plugins"); }
        }

        /// <summary>
        /// Returns the Umbraco folder path.
        /// </summary>
        public static string UmbracoFolder
        {
            get
            {
                var umbracoPath = VirtualPathUtility.ToAbsolute(global::umbraco.GlobalSettings.Path).Trim();

                // The trailing slash makes VirtualPathUtility.Combine treat the folder as a
                // directory. Without it, the last segment would be replaced by the combined url.
                if (!umbracoPath.EndsWith("/"))
                {
                    umbracoPath = string.Format("{0}/", umbracoPath);
                }
                return umbracoPath;
            }
        }
        
        /// <summary>
        /// Maps a virtual path to a physical disk path.
        /// </summary>
        /// <param name="path">The path to map.</param>
        /// <returns>The mapped physical disk path.</returns>
        /// <remarks>Ensures proper beahviour in unit tests in the absence of httpContext.</remarks>
        public static string MapPath(string path)
        {
            if (HttpContext.Current != null) return HttpContext.Current.Server.MapPath(path);
            // Without an HTTP context, "~/Config/a.xml" becomes AppDomainAppPath followed by
            // "Config\a.xml".
            return HttpRuntime.AppDomainAppPath + path.Replace("~/", string.Empty).Replace('/', '\\');
        }

        /// <summary>
        /// Converts a virtual path to an absolute one.
        /// </summary>
        /// <param name="path">The path to convert.</param>
        /// <returns>The converted path.</returns>
        /// <remarks>Ensures proper beahviour in unit tests in the absence of httpContext.</remarks>
        public static string ToAbsolute(string path)
        {
            // Without a context only the "~/" prefix is removed, so "~/a/b" yields the relative
            // "a/b" rather than "/a/b".
            if (HttpContext.Current == null)
                return path.Replace("~/", string.Empty);
            return VirtualPathUtility.ToAbsolute(path);
        }

        /// <summary>
        /// The get extension.
        /// </summary>
        /// <param name="url">
        /// The url.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetExtension(string url)
        {
            try
            {
                // "image.PNG" gives "png". A name with no extension, a null url, or a path that
                // Path rejects throws here and yields an empty string instead.
                return Path.GetExtension(url).Remove(0, 1).ToLower();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion Public Methods and Operators
    }
}
