namespace BulkManager.Core.DAL
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    using Umbraco.Core.Persistence;
    using BulkManager.Core.BaseTypes;
    using global::BulkManager.Extensions.Helpers;

    /// <summary>
    /// Factory that gets the correct database provider.
    /// </summary>
    public class DBProviderFactory : SingleTon<DBProviderFactory>
    {

        public DBProviderFactory()
        {
        }

        /// <summary>
        /// Gets the data from the database by executing the given SQL command.
        /// </summary>
        /// <param name="sql">The SQL command.</param>
        /// <returns>The result set reader.</returns>
        public IDataReader GetData(string sql)
        {
            IEnumerable<DbParameter> parameters = new List<DbParameter>();

            return GetData(sql, parameters);
        }

        /// <summary>
        /// Gets the data from the database by executing the given SQL command.
        /// </summary>
        /// <param name="sql">The SQL command.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>The result set reader.</returns>
        public IDataReader GetData(string sql, DbParameter parameter)
        {
            IList<DbParameter> parameters = new List<DbParameter> { parameter };

            return GetData(sql, parameters);
        }

        /// <summary>
        /// Gets the data from the database by executing the given SQL command.
        /// </summary>
        /// <param name="sql">The SQL command.</param>
        /// <param name="parameters">The command parameters.</param>
        /// <returns>The result set reader.</returns>
        public IDataReader GetData(string sql, IEnumerable<DbParameter> parameters)
        {
            var dbProvider = GetDataBaseProvider();

            return dbProvider.GetData(sql, parameters);
        }

        /// <summary>
        /// Executes the given SQL command and doesn't return any results.
        /// </summary>
        /// <param name="sql">The SQL command.</param>
        /// <param name="parameters">The command parameters.</param>
        public void ExecuteNonQuery(string sql, IEnumerable<DbParameter> parameters)
        {
            var dbProvider = GetDataBaseProvider();

            dbProvider.ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// Executes the given SQL command and returns the first result. All other results will be ignored.
        /// </summary>
        /// <typeparam name="T">The return value of the SQL command.</typeparam>
        /// <param name="sql">The SQL command.</param>
        /// <param name="parameters">The command parameters.</param>
        /// <returns></returns>
        public T ExecuteScalar<T>(string sql, IEnumerable<DbParameter> parameters)
        {
            var dbProvider = GetDataBaseProvider();

            return dbProvider.ExecuteScalar<T>(sql, parameters);
        }

        private static IDbExecutor GetDataBaseProvider()
        {
            IDbExecutor provider;

            if (ContextHelper.DataBase.DatabaseType == Database.DBType.SqlServerCE)
                provider = new SqlceProvider();
            else
                provider = new SQLServerProvider();

            return provider;
        }

        public DbParameter CreateParameter(string name, object value)
        {
            return new DbParameter { Name = name, Value = value };
        }

    }
}
