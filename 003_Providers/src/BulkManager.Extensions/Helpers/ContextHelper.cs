using Umbraco.Core;
using Umbraco.Core.Persistence;
using Umbraco.Core.Services;
using Umbraco.Web;

namespace BulkManager.Extensions.Helpers
{
    /// <summary>
    /// The Umbraco context the plug-in works in: its database, its services and the current back-office request.
    /// </summary>
    public static class ContextHelper
    {
        public static UmbracoDatabase DataBase
        {
            get { return ApplicationContext.Current.DatabaseContext.Database; }
        }

        public static ServiceContext Services
        {
            get { return ApplicationContext.Current.Services; }
        }

        public static UmbracoContext UmbracoContext
        {
            get { return UmbracoContext.Current; }
        }
    }
}
