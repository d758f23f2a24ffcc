namespace BulkManager.Core.Helpers
{
    using BulkManager.Extensions.Helpers;

    using global::Umbraco.Core.Models.PublishedContent;
    using Umbraco.Core.Persistence.Querying;

    /// <summary>
    /// The compatibility helper.
    /// </summary>
    public static class CompatibilityHelper
    {
        #region Public Properties

        /// <summary>
        /// Gets the n varchar max for data layer.
        /// </summary>
        public static string NVarcharMaxForDataLayer
        {
            get
            {
                return ContextHelper.DataBase.DatabaseType == global::Umbraco.Core.Persistence.Database.DBType.SqlServerCE
                           ? "nvarchar(4000)"
                           : "nvarchar(max)";
            }
        }
        #endregion Public Properties
    }
}
