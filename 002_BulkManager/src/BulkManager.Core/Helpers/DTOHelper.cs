namespace BulkManager.Core.Helpers
{
    using Umbraco.Core;
    using Umbraco.Core.Persistence;

    /// <summary>
    /// The dto helper.
    /// </summary>
    public static class DTOHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The get table name.
        /// </summary>
        /// <param name="dtoType">
        /// The dto type.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetTableName(System.Type dtoType)
        {
            var attribute = dtoType.FirstAttribute<TableNameAttribute>();
            if (attribute != null)
            {
                return attribute.Value;
            }
            return dtoType.Name;
        }

        #endregion
    }
}
