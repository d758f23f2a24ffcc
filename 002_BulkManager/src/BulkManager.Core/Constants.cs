/*
 * Groups the plugin's fixed values into nested classes: app-relative paths to its stylesheets,
 * scripts, images and temp folder, a default page size, member property aliases, publish state
 * names, a status message format, tree node identifiers and a type id; being const, each value is
 * compiled into every assembly that uses it, so a change needs those callers rebuilt.
 */
namespace BulkManager.Core
{
    public class Constants
    {
        public Constants() { }
        public class CSSFiles
        {
            /// <summary>
            /// The leading "~/" marks a path relative to the web application root, which must be
            /// resolved before use as a URL or file path.
            /// </summary>
            public const string DefaultCSSFile = "~/App_Plugins/BulkManager/css/bulkmanager.css";
            public const string LegacyCSSFile = "~/App_Plugins/BulkManager/css/bulkmanager-legacy.css";
            public const string BelleCSSFile = "~/App_Plugins/BulkManager/css/bulkmanager-belle.css";
            public CSSFiles() { }
        }
        public class FileLocations
        {
            /// <summary>
            /// Ends with a slash, so a file name can be appended directly.
            /// </summary>
            public const string BulkManagerTempFolder = "~/app_data/temp/bulkmanager/";
            public FileLocations() { }
        }
        public class Icons
        {
            public const string LegacyAddButtonIcon = "~/App_Plugins/BulkManager/images/plus-button.png";
            public const string AddButtonIcon = "~/App_Plugins/BulkManager/images/plus_math.svg";
            public const string LegacyDeleteButtonIcon = "~/App_Plugins/BulkManager/images/minus-button.png";
            public const string DeleteButtonIcon = "~/App_Plugins/BulkManager/images/minus_math.svg";
            /// <summary>
            /// Bare file names without a folder, unlike the "~/" paths above.
            /// </summary>
            public const string LegacyBulkManagerIcon = "bulkmanager.png";
            public const string BulkManagerIcon = "bulkmanager-belle.png";
            public Icons() { }
        }
        public class JSFiles
        {
            public const string DefaultJSFile = "~/App_Plugins/BulkManager/js/bulkmanager.js";
            public const string LegacyJSFile = "~/App_Plugins/BulkManager/js/bulkmanager-legacy.js";
            public JSFiles() { }
        }
        public class Paging
        {
            public const int DefaultRecordsPerPage = 100;
            public Paging() { }
        }
        public class Properties
        {
            public Properties() { }
            public class MemberProperties
            {
                public const string ApprovedPropertyAlias = "umbracoMemberApproved";
                public const string LockedOutPropertyAlias = "umbracoMemberLockedOut";
                public const string LastLockoutDatePropertyAlias = "umbracoMemberLastLockoutDate";
                public MemberProperties() { }
            }
        }
        public class PublishStates
        {
            public const string Published = "published";
            public const string Pending = "pending";
            public const string UnPublished = "unpublished";
            public PublishStates() { }
        }
        public class Settings
        {
            /// <summary>
            /// A composite format string: formatting it with "Saved" and "3 items" gives "Saved: 3
            /// items".
            /// </summary>
            public const string StatusMessageTemplate = "{0}: {1}";
            public Settings() { }
        }
        public class Tree
        {
            public const string NodeType = "BulkManager";
            public const string NodeId = "BulkManagerRoot";
            public Tree() { }
        }
        public class UmbracoTypeIds
        {
            /// <summary>
            /// Held as text rather than a Guid, so callers needing a Guid must parse it.
            /// </summary>
            public const string DictionaryTypeId = "41C7638D-F529-4BFF-853E-59A0C2FB1BDE";
            public UmbracoTypeIds() { }
        }
    }
}
