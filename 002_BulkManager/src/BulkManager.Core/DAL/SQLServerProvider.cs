/*
 * Runs the plug-in's SQL against the database named by the umbracoDbDSN connection string, using
 * the ADO.NET provider factory that the entry's provider name selects. Each public call opens its
 * own connection through OpenConnection and builds its command through CreateCommand, which
 * removes the {databasePrefix} placeholder and binds the parameters. ExecuteNonQuery and
 * ExecuteScalar close their connection before returning. GetData hands its connection to the
 * returned reader, so the caller must dispose the reader to release it.
 */
namespace BulkManager.Core.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;

    /// <summary>
    /// Executes SQL on Umbraco's database (connection string umbracoDbDSN) through the ADO.NET factory of its provider.
    /// </summary>
    public class SQLServerProvider : IDbExecutor
    {
        /// <summary>
        /// The placeholder for the table prefix in the plug-in's SQL; the database has no prefix.
        /// </summary>
        private const string DatabasePrefix = "{databasePrefix}";

        public SQLServerProvider()
        {
        }

        public IDataReader GetData(string sql, IEnumerable<DbParameter> parameters)
        {
            var connection = OpenConnection();
            try
            {
                // CommandBehavior.CloseConnection ties the connection's life to the reader, so
                // disposing the reader also closes the connection opened above.
                return CreateCommand(connection, sql, parameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If building or executing the command throws, no reader owns the connection yet,
                // so it is disposed here before the exception is rethrown.
                connection.Dispose();
                throw;
            }
        }

        public void ExecuteNonQuery(string sql, IEnumerable<DbParameter> parameters)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                command.ExecuteNonQuery();
            }
        }

        public T ExecuteScalar<T>(string sql, IEnumerable<DbParameter> parameters)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                var value = command.ExecuteScalar();
                // A query with no rows yields null and a SQL NULL yields DBNull; both become
                // default(T), e.g. 0 for int or null for int?.
                if (value == null || value == DBNull.Value)
                {
                    return default(T);
                }

                // Converts to the underlying type of a nullable T, because Convert.ChangeType
                // cannot target Nullable<>; e.g. a long 5 asked for as int? becomes the int 5.
                return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            }
        }

        private static System.Data.Common.DbConnection OpenConnection()
        {
            var settings = ConfigurationManager.ConnectionStrings["umbracoDbDSN"];
            var connection = System.Data.Common.DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
            return connection;
        }

        private static System.Data.Common.DbCommand CreateCommand(System.Data.Common.DbConnection connection, string sql, IEnumerable<DbParameter> parameters)
        {
            var command = connection.CreateCommand();
            // The placeholder is replaced by an empty string, so "{databasePrefix}cmsDocument"
            // becomes "cmsDocument".
            command.CommandText = sql.Replace(DatabasePrefix, string.Empty);
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    var dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Name;
                    // ADO.NET expects DBNull.Value rather than null to send a SQL NULL.
                    dbParameter.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(dbParameter);
                }
            }

            return command;
        }
    }
}
