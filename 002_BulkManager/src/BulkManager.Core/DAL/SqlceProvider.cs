/*
 * Runs SQL against SQL Server CE for DBProviderFactory when Umbraco's database type is
 * SqlServerCE. Only reads work: GetData opens a connection from the umbracoDbDSN connection string
 * and returns a reader that owns it, while the other two members throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlServerCe;

namespace BulkManager.Core.DAL
{
    /// <summary>
    /// Makes using SQL Server CE easy and handles closing the connection.
    /// </summary>
    public class SqlceProvider : IDbExecutor
    {
        public SqlceProvider()
        {
        }

        public IDataReader GetData(string sql, IEnumerable<DbParameter> parameters)
        {
            SqlCeConnection conn = new SqlCeConnection(ConfigurationManager.ConnectionStrings["umbracoDbDSN"].ConnectionString);

            conn.Open();

            SqlCeCommand command = new SqlCeCommand(sql, conn) { CommandTimeout = 18000 };

            try
            {
                if (parameters != null)
                {
                    foreach (DbParameter parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? System.DBNull.Value);
                    }
                }

                // CloseConnection ties the connection's lifetime to the reader, so the caller must
                // dispose the reader to release the connection.
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If anything fails before the reader exists, nothing else holds the connection,
                // so it is disposed here before the exception is rethrown.
                conn.Dispose();
                throw;
            }
        }

        public void ExecuteNonQuery(string sql, IEnumerable<DbParameter> parameters)
        {
            throw new System.NotSupportedException();
        }

        public T ExecuteScalar<T>(string sql, IEnumerable<DbParameter> parameters)
        {
            throw new System.NotSupportedException();
        }
    }
}
