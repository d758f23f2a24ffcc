/*
 * Executes a SQL query through the DBProviderFactory singleton and loads the result into a new
 * DataTable named Search, passing the column list to the Load call. The StringBuilder overload
 * only renders the builder to a string and delegates.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.DAL;
using BulkManager.Core.Extensions;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Data.ExtensionMethods;
using Umbraco.Core;

namespace BulkManager.Core.Repositories.Search
{
    public class SearchRepository : SingleTon<SearchRepository>, ISearchRepository
    {
        public SearchRepository() { }

        public DataTable Search(StringBuilder sql,
            List<DbParameter> parameters,
            List<ColumnInfo> columns)
        {
            return Search(sql.ToString(), parameters, columns);
        }

        public DataTable Search(string sql,
                                List<DbParameter> parameters,
                                List<ColumnInfo> columns)
        {
            DataTable dataTable = new DataTable("Search");
            // The using block disposes the reader after loading, even if Load throws.
            using (IDataReader dataReader = SingleTon<DBProviderFactory>.Instance.GetData(sql, parameters))
            {
                dataTable.Load(dataReader, columns);
            }
            return dataTable;
        }
    }
}
