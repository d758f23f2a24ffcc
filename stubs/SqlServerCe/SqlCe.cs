// Stand-in for System.Data.SqlServerCe (SQL CE is not served): the connection and command that
// SqlceProvider uses, handing on to the ADO.NET factory that the configured connection string names.
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        public SqlCeConnection(string connectionString)
        {
            // Unlike System.Data.SqlServerCe, which always opens a SQL CE database, this stub
            // looks for the configured connection string whose text equals the given one and uses
            // its provider name. It falls back to the SQL CE 4.0 factory name, which must be
            // registered or GetFactory throws.
            var settings = ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>()
                .FirstOrDefault(c => c.ConnectionString == connectionString);
            Connection = DbProviderFactories.GetFactory(settings != null ? settings.ProviderName : "System.Data.SqlServerCe.4.0").CreateConnection();
            Connection.ConnectionString = connectionString;
        }

        internal DbConnection Connection { get; }

        public void Open()
        {
            Connection.Open();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public class SqlCeCommand
    {
        private readonly DbCommand command;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            command = connection.Connection.CreateCommand();
            command.CommandText = commandText;
            Parameters = new SqlCeParameterCollection(command);
        }

        public int CommandTimeout
        {
            get { return command.CommandTimeout; }
            set { command.CommandTimeout = value; }
        }

        public SqlCeParameterCollection Parameters { get; }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return command.ExecuteReader(behavior);
        }
    }

    public class SqlCeParameterCollection
    {
        private readonly DbCommand command;

        internal SqlCeParameterCollection(DbCommand command)
        {
            this.command = command;
        }

        public DbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return parameter;
        }
    }
}
