// Stand-in for Umbraco 7's core (Umbraco.Core): the application context and its start, the database
// context, Udi, the extension methods the plug-in calls, IO path mapping, configuration and property editors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Umbraco.Core.Logging;
using Umbraco.Core.Persistence;
using Umbraco.Core.Services;

namespace Umbraco.Core
{
    public class ApplicationContext
    {
        public ApplicationContext(DatabaseContext databaseContext, ServiceContext services, ProfilingLogger profilingLogger)
        {
            DatabaseContext = databaseContext;
            Services = services;
            ProfilingLogger = profilingLogger;
        }

        public static ApplicationContext Current { get; set; }

        public DatabaseContext DatabaseContext { get; }

        public ServiceContext Services { get; }

        public ProfilingLogger ProfilingLogger { get; }
    }

    public class DatabaseContext
    {
        public DatabaseContext(UmbracoDatabase database)
        {
            Database = database;
        }

        public UmbracoDatabase Database { get; }
    }

    /// <summary>Base of the classes Umbraco calls at start.</summary>
    public abstract class ApplicationEventHandler
    {
        public void OnApplicationStarted(UmbracoApplicationBase umbracoApplication, ApplicationContext applicationContext)
        {
            ApplicationStarted(umbracoApplication, applicationContext);
        }

        protected virtual void ApplicationStarted(UmbracoApplicationBase umbracoApplication, ApplicationContext applicationContext)
        {
        }
    }

    /// <summary>
    /// The start of the stand-in host: opens the database behind umbracoDbDSN (creating Umbraco's tables
    /// when missing), builds the application context and the context of the back-office user's requests,
    /// and runs every ApplicationEventHandler in the loaded assemblies, as Umbraco does at start.
    /// </summary>
    public class UmbracoApplicationBase
    {
        public ApplicationContext Start(int backOfficeUserId)
        {
            var database = new UmbracoDatabase("umbracoDbDSN");
            database.EnsureSchema();
            var databaseContext = new DatabaseContext(database);
            ApplicationContext.Current = new ApplicationContext(databaseContext, new ServiceContext(databaseContext), new ProfilingLogger(new ConsoleLogger()));
            Umbraco.Web.UmbracoContext.Current = new Umbraco.Web.UmbracoContext(ApplicationContext.Current, new Umbraco.Web.Security.WebSecurity(backOfficeUserId));

            var handlers = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => typeof(ApplicationEventHandler).IsAssignableFrom(t) && !t.IsAbstract)
                .OrderBy(t => t.FullName)
                .ToList();
            // Only ApplicationStarted runs, once per handler, in order of full type name. Umbraco
            // 7 also calls OnApplicationInitialized and OnApplicationStarting on each handler
            // before it.
            foreach (var handler in handlers)
            {
                ((ApplicationEventHandler)Activator.CreateInstance(handler)).OnApplicationStarted(this, ApplicationContext.Current);
            }
            return ApplicationContext.Current;
        }
    }

    public class Udi
    {
        private Udi(string entityType, Guid id)
        {
            EntityType = entityType;
            Guid = id;
        }

        public string EntityType { get; }

        public Guid Guid { get; }

        public static Udi Create(string entityType, Guid id)
        {
            // Any entity type without ':' or '/' is accepted here, even one Umbraco does not
            // define. Umbraco's Udi.Create throws for an entity type it does not know.
            if (string.IsNullOrWhiteSpace(entityType) || entityType.Contains(":") || entityType.Contains("/"))
            {
                throw new ArgumentException(string.Format("Unknown entity type \"{0}\".", entityType));
            }
            return new Udi(entityType, id);
        }

        public override string ToString()
        {
            return string.Format("umb://{0}/{1}", EntityType, Guid.ToString("N"));
        }
    }

    public static partial class Constants
    {
        public static class UdiEntityType
        {
            public const string Document = "document";
            public const string Media = "media";
            public const string Member = "member";
        }

        /// <summary>umbracoNode.nodeObjectType values.</summary>
        public static class ObjectTypes
        {
            public const string Document = "C66BA18E-EAF3-4CFF-8A22-41B16D66A972";
            public const string DocumentType = "A2CB7800-F571-4787-9638-BC48539A0EFB";
            public const string Media = "B796F64C-1F99-4FFB-B886-4BF4BC011A9C";
            public const string MediaType = "4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E";
            public const string Member = "39EB0F98-B348-42A1-8662-E7EB18487560";
            public const string MemberType = "9B5416FB-E72F-45A9-A07B-5A9A2709CE43";
            public const string MemberGroup = "366E63B9-880F-4E13-A61C-98069B029728";
            public const string Template = "6FBDE604-4178-42CE-A10B-8A2600A2F07D";
            public const string DataType = "30A2A501-1978-4DDB-A57B-F7EFED43BA3C";
        }
    }

    public static class StringExtensions
    {
        public static bool InvariantEquals(this string compare, string compareTo)
        {
            return string.Equals(compare, compareTo, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool InvariantContains(this string compare, string compareTo)
        {
            return compare.IndexOf(compareTo, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    public static class EnumerableExtensions
    {
        public static bool IsAny<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }
    }

    public static class TypeExtensions
    {
        public static T FirstAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
        }

        public static PropertyInfo[] GetPublicProperties(this Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }
    }

    public class Attempt<T>
    {
        public Attempt(bool success, T result)
        {
            Success = success;
            Result = result;
        }

        public bool Success { get; }
        public T Result { get; }
    }
}

namespace Umbraco.Core.IO
{
    public static class IOHelper
    {
        /// <summary>The folder that ~/ maps to: the site's root, given by the host (default: the program's folder).</summary>
        public static string Root { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        public static string MapPath(string path, bool useHttpContext)
        {
            // useHttpContext is ignored, and the path is always joined under Root. For example,
            // "~/App_Data/x.json" becomes Root followed by App_Data and x.json. Umbraco maps
            // through ASP.NET's hosting environment when asked to and an HttpContext exists.
            var relative = path.TrimStart('~').TrimStart('/', '\\').Replace('\\', '/');
            return Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}

namespace Umbraco.Core.Configuration
{
    using Umbraco.Core.Configuration.UmbracoSettings;

    public class UmbracoConfig
    {
        private static readonly UmbracoConfig Instance = new UmbracoConfig();
        private readonly UmbracoSettingsSection settings = new UmbracoSettingsSection();

        public static UmbracoConfig For => Instance;

        public IUmbracoSettingsSection UmbracoSettings()
        {
            return settings;
        }

        /// <summary>
        /// These settings are fixed values and are not read from umbracoSettings.config as in
        /// Umbraco, so a site's own image file types are not seen.
        /// </summary>
        private class UmbracoSettingsSection : IUmbracoSettingsSection, IContentSection
        {
            public IContentSection Content => this;

            // Umbraco 7's default umbracoSettings.config
            public IEnumerable<string> ImageFileTypes => new[] { "jpeg", "jpg", "gif", "bmp", "png", "tiff", "tif" };
        }
    }
}

namespace Umbraco.Core.Configuration.UmbracoSettings
{
    public interface IUmbracoSettingsSection
    {
        IContentSection Content { get; }
    }

    public interface IContentSection
    {
        IEnumerable<string> ImageFileTypes { get; }
    }
}

namespace Umbraco.Core.PropertyEditors
{
    public class PropertyEditorResolver : Umbraco.Core.ObjectResolution.ResolverBase<PropertyEditorResolver>
    {
        // the core editors that the plug-in's forms name, with the views of Umbraco 7's back office
        private static readonly Dictionary<string, string> Views = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Umbraco.Textbox", "textbox" },
            { "Umbraco.TextboxMultiple", "textarea" },
            { "Umbraco.TrueFalse", "boolean" },
            { "Umbraco.NoEdit", "readonlyvalue" }
        };

        public virtual PropertyEditor GetByAlias(string alias)
        {
            string view;
            // Only the four aliases in Views resolve. Any other core editor alias gives null here,
            // while Umbraco returns every registered editor.
            return alias != null && Views.TryGetValue(alias, out view) ? new PropertyEditor(alias, string.Format("views/propertyeditors/{0}/{0}.html", view)) : null;
        }
    }

    public class PropertyEditor
    {
        public PropertyEditor(string alias, string view)
        {
            Alias = alias;
            ValueEditor = new PropertyValueEditor(view);
            DefaultPreValues = new Dictionary<string, object>();
        }

        public string Alias { get; }

        public PropertyValueEditor ValueEditor { get; }

        public virtual IDictionary<string, object> DefaultPreValues { get; }
    }

    public class PropertyValueEditor
    {
        public PropertyValueEditor(string view)
        {
            View = view;
        }

        public string View { get; }
    }
}

// Namespaces the plug-in imports without using a type of them; a namespace exists only with a type in it.
namespace Umbraco.Core.Models.EntityBase { internal static class NamespaceMarker { } }
namespace Umbraco.Core.Models.PublishedContent { internal static class NamespaceMarker { } }
namespace Umbraco.Core.Dictionary { internal static class NamespaceMarker { } }
namespace Umbraco.Core.Manifest { internal static class NamespaceMarker { } }
namespace Umbraco.Core.Xml { internal static class NamespaceMarker { } }
namespace Umbraco.Core.Packaging { internal static class NamespaceMarker { } }
