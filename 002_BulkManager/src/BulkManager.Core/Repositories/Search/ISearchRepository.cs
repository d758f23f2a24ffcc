namespace BulkManager.Core.Repositories.Search
{
    using System.Collections.Generic;
    using System.Data;
    using DAL;
    using global::BulkManager.Extensions.Providers.BulkManager;

    /// <summary>The SearchRepository interface.</summary>
    public interface ISearchRepository
    {
        /// <summary>
        /// Executes the search.
        /// </summary>
        /// <param name="sql">The sql.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="columns">The columns.</param>
        /// <returns>The data table.</returns>
        DataTable Search(System.Text.StringBuilder sql, List<DbParameter> parameters, List<ColumnInfo> columns);
    }
}
