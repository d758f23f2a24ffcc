// Stand-in for SQL Server, Umbraco's database, which is not here: an ADO.NET factory (invariant name "SqlServer.Sqlite",
// registered in the App.config of the host and the tests) that hands on to SQLite's factory (Mono.Data.Sqlite) and runs
// the T-SQL type nvarchar(max), which SQLite does not parse, as text. Everything else is SQLite's own.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace SqlServer.Sqlite
{
    /// <summary>
    /// Only CreateConnection is overridden. CreateCommand, CreateParameter and the other factory
    /// methods keep DbProviderFactory's base versions, which return null, so commands must come
    /// from a connection.
    /// </summary>
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();
        private static readonly DbProviderFactory Sqlite = DbProviderFactories.GetFactory("Mono.Data.Sqlite");

        public override DbConnection CreateConnection() => new SqlServerConnection(Sqlite.CreateConnection());
    }

    internal sealed class SqlServerConnection : DbConnection
    {
        internal readonly DbConnection Inner;

        public SqlServerConnection(DbConnection inner)
        {
            Inner = inner;
        }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new SqlServerCommand(Inner.CreateCommand(), this);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    internal sealed class SqlServerCommand : DbCommand
    {
        private static readonly Regex NVarcharMax = new Regex(@"\bnvarchar\s*\(\s*max\s*\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private readonly DbCommand inner;
        private SqlServerConnection connection;

        public SqlServerCommand(DbCommand inner, SqlServerConnection connection)
        {
            this.inner = inner;
            this.connection = connection;
        }

        /// <summary>
        /// Every match is rewritten, including one inside a quoted literal, and reading the text
        /// back gives the rewritten form. For example, "CREATE TABLE t (a NVARCHAR(MAX))" reads
        /// back as "CREATE TABLE t (a text)". SQL Server's own command keeps the text as set.
        /// </summary>
        public override string CommandText { get => inner.CommandText; set => inner.CommandText = value == null ? null : NVarcharMax.Replace(value, "text"); }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get => inner.DesignTimeVisible; set => inner.DesignTimeVisible = value; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = value; }

        protected override DbConnection DbConnection
        {
            get => connection;
            set
            {
                connection = (SqlServerConnection)value;
                inner.Connection = connection?.Inner;
            }
        }

        public override void Cancel() => inner.Cancel();
        public override void Prepare() => inner.Prepare();
        public override int ExecuteNonQuery() => inner.ExecuteNonQuery();
        public override object ExecuteScalar() => inner.ExecuteScalar();
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => inner.ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
