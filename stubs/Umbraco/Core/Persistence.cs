// Stand-in for Umbraco 7's persistence layer (PetaPoco's Database, UmbracoDatabase, the table attributes,
// DatabaseSchemaHelper): plain ADO.NET over the connection string umbracoDbDSN through DbProviderFactories.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Umbraco.Core.Logging;
using Umbraco.Core.Persistence.DatabaseAnnotations;
using Umbraco.Core.Persistence.SqlSyntax;

namespace Umbraco.Core.Persistence
{
    public class Database
    {
        public enum DBType
        {
            SqlServer,
            SqlServerCE,
            MySql,
            PostgreSQL,
            Oracle,
            SQLite
        }

        private static readonly Regex ArgumentPattern = new Regex(@"(?<!@)@(\d+)(?!\w)", RegexOptions.Compiled);
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        public Database(string connectionStringName)
        {
            var settings = ConfigurationManager.ConnectionStrings[connectionStringName];
            if (settings == null)
            {
                throw new ConfigurationErrorsException(string.Format("Connection string '{0}' not found.", connectionStringName));
            }
            ProviderName = settings.ProviderName;
            connectionString = settings.ConnectionString;
            factory = DbProviderFactories.GetFactory(ProviderName);
            DatabaseType = ProviderName.IndexOf("SqlServerCe", StringComparison.OrdinalIgnoreCase) >= 0 ? DBType.SqlServerCE
                : ProviderName.IndexOf("Sqlite", StringComparison.OrdinalIgnoreCase) >= 0 ? DBType.SQLite
                : ProviderName.IndexOf("MySql", StringComparison.OrdinalIgnoreCase) >= 0 ? DBType.MySql
                : DBType.SqlServer;
        }

        public string ProviderName { get; }

        public DBType DatabaseType { get; }

        public string LastCommand { get; private set; }

        public DbConnection OpenConnection()
        {
            var connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        public int Execute(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        public T ExecuteScalar<T>(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, args))
            {
                return ConvertValue<T>(command.ExecuteScalar());
            }
        }

        /// <summary>Rows of one column as T, or rows mapped onto T's properties by column name.</summary>
        public List<T> Fetch<T>(string sql, params object[] args)
        {
            var result = new List<T>();
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, args))
            using (var reader = command.ExecuteReader())
            {
                var isScalar = IsScalar(typeof(T));
                while (reader.Read())
                {
                    if (isScalar)
                    {
                        result.Add(ConvertValue<T>(reader.GetValue(0)));
                        continue;
                    }
                    var item = Activator.CreateInstance<T>();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        // Columns are matched to properties by name, ignoring case, and [Column]
                        // names are never read. PetaPoco maps through the [Column] name, so here a
                        // query must alias each column to the property name, as the services'
                        // queries do.
                        var property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (property != null && property.CanWrite)
                        {
                            property.SetValue(item, ConvertValue(reader.GetValue(i), property.PropertyType));
                        }
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        private DbCommand CreateCommand(DbConnection connection, string sql, object[] args)
        {
            var command = connection.CreateCommand();
            args = args ?? new object[0];
            command.CommandText = ArgumentPattern.Replace(sql, match =>
            {
                var index = int.Parse(match.Groups[1].Value);
                var value = args[index];
                if (value is IEnumerable && !(value is string) && !(value is byte[]))
                {
                    // PetaPoco expands a list argument into one parameter per item
                    var names = new List<string>();
                    foreach (var item in (IEnumerable)value)
                    {
                        names.Add(AddParameter(command, string.Format("@p{0}_{1}", index, names.Count), item));
                    }
                    return names.Count == 0 ? "NULL" : string.Join(",", names);
                }
                return AddParameter(command, "@p" + index, value);
            });
            // Holds only the rewritten SQL text, without any argument values. PetaPoco's
            // LastCommand also lists the arguments.
            LastCommand = command.CommandText;
            return command;
        }

        private static string AddParameter(DbCommand command, string name, object value)
        {
            if (command.Parameters.Contains(name)) return name;
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return name;
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(decimal);
        }

        public static T ConvertValue<T>(object value)
        {
            return (T)ConvertValue(value, typeof(T));
        }

        public static object ConvertValue(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(Guid))
            {
                var bytes = value as byte[];
                return bytes != null ? new Guid(bytes) : Guid.Parse(value.ToString());
            }
            if (target == typeof(bool))
            {
                var text = value.ToString();
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (target == typeof(string)) return value.ToString();
            if (target == typeof(DateTime)) return Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
            if (target.IsEnum) return Enum.ToObject(target, Convert.ToInt32(value));
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class UmbracoDatabase : Database
    {
        public UmbracoDatabase(string connectionStringName) : base(connectionStringName)
        {
        }

        /// <summary>Creates the Umbraco tables of the stand-in schema when they are missing.</summary>
        public void EnsureSchema()
        {
            if (new DatabaseSchemaHelper(this, null, null).TableExist("umbracoNode")) return;
            string schema;
            using (var stream = typeof(UmbracoDatabase).Assembly.GetManifestResourceStream("Umbraco.Schema.sql"))
            using (var reader = new StreamReader(stream))
            {
                schema = reader.ReadToEnd();
            }
            var sqlite = DatabaseType == DBType.SQLite;
            schema = schema.Replace("{identity}", sqlite ? "INTEGER PRIMARY KEY AUTOINCREMENT" : "int IDENTITY(1,1) PRIMARY KEY")
                           .Replace("{nocase}", sqlite ? "COLLATE NOCASE" : string.Empty);
            foreach (var statement in schema.Split(new[] { ";\n", ";\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var sql = string.Join("\n", statement.Split('\n').Where(l => !l.TrimStart().StartsWith("--"))).Trim().TrimEnd(';');
                if (sql.Length == 0) continue;
                if (!sqlite && sql.StartsWith("INSERT INTO") && sql.Contains("VALUES (-"))
                {
                    var table = sql.Split(' ')[2];
                    sql = string.Format("SET IDENTITY_INSERT {0} ON; {1}; SET IDENTITY_INSERT {0} OFF", table, sql);
                }
                Execute(sql);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string tableName)
        {
            Value = tableName;
        }

        public string Value { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(string primaryKey)
        {
            Value = primaryKey;
            autoIncrement = true;
        }

        public string Value { get; }

        public bool autoIncrement { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExplicitColumnsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class DatabaseSchemaHelper
    {
        private readonly Database database;

        public DatabaseSchemaHelper(Database database, ILogger logger, ISqlSyntaxProvider syntaxProvider)
        {
            // The logger and syntax provider are ignored, and the SQL is written here for SQLite
            // or SQL Server only. Umbraco builds the statements through the syntax provider
            // instead.
            this.database = database;
        }

        public bool TableExist(string tableName)
        {
            var sql = database.DatabaseType == Database.DBType.SQLite
                ? "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @0 COLLATE NOCASE"
                : "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @0";
            return database.ExecuteScalar<int>(sql, tableName) > 0;
        }

        /// <summary>Creates the table of a DTO from its [TableName], [Column] and annotation attributes.</summary>
        public void CreateTable<T>(bool overwrite) where T : new()
        {
            var type = typeof(T);
            var tableName = type.FirstAttribute<TableNameAttribute>()?.Value ?? type.Name;
            var sqlite = database.DatabaseType == Database.DBType.SQLite;
            if (TableExist(tableName))
            {
                if (!overwrite) return;
                database.Execute(string.Format("DROP TABLE [{0}]", tableName));
            }
            // Only [Column], [PrimaryKeyColumn], [Length] and [SpecialDbType] are read. Umbraco's
            // CreateTable also creates the indexes, foreign keys, constraints and defaults that
            // annotation attributes declare, and none of these are made here.
            var columns = new List<string>();
            foreach (var property in type.GetProperties())
            {
                var column = property.GetCustomAttribute<ColumnAttribute>();
                if (column == null) continue;
                var key = property.GetCustomAttribute<PrimaryKeyColumnAttribute>();
                var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var length = property.GetCustomAttribute<LengthAttribute>();
                var special = property.GetCustomAttribute<SpecialDbTypeAttribute>();
                string dbType;
                // Only NTEXT is honoured. A property marked NCHAR gets whatever type its CLR type
                // maps to below, where Umbraco would give it an nchar column.
                if (special != null && special.DatabaseType == SpecialDbTypes.NTEXT) dbType = "ntext";
                else if (propertyType == typeof(int)) dbType = key != null && key.AutoIncrement ? (sqlite ? "INTEGER PRIMARY KEY AUTOINCREMENT" : "int IDENTITY(1,1) PRIMARY KEY") : "int";
                else if (propertyType == typeof(Guid)) dbType = "uniqueidentifier" + (sqlite ? " COLLATE NOCASE" : string.Empty);
                else if (propertyType == typeof(bool)) dbType = "bit";
                else if (propertyType == typeof(DateTime)) dbType = "datetime";
                else if (propertyType == typeof(string)) dbType = string.Format("nvarchar({0})", length != null ? length.Length : 255);
                else dbType = "nvarchar(255)";
                if (key != null && !dbType.Contains("PRIMARY KEY")) dbType += " PRIMARY KEY";
                // Nullability comes from the CLR type, not from Umbraco's [NullSetting] attribute.
                // A string or Nullable<T> may be NULL, any other value type is NOT NULL, and a
                // primary key never gets NOT NULL added.
                var nullable = property.PropertyType == typeof(string) || Nullable.GetUnderlyingType(property.PropertyType) != null;
                columns.Add(string.Format("[{0}] {1}{2}", column.Name, dbType, nullable || dbType.Contains("PRIMARY KEY") ? string.Empty : " NOT NULL"));
            }
            database.Execute(string.Format("CREATE TABLE [{0}] ({1})", tableName, string.Join(", ", columns)));
        }
    }
}

namespace Umbraco.Core.Persistence.DatabaseAnnotations
{
    public enum SpecialDbTypes
    {
        NTEXT,
        NCHAR
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyColumnAttribute : Attribute
    {
        public PrimaryKeyColumnAttribute()
        {
            AutoIncrement = true;
        }

        public bool AutoIncrement { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LengthAttribute : Attribute
    {
        public LengthAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SpecialDbTypeAttribute : Attribute
    {
        public SpecialDbTypeAttribute(SpecialDbTypes databaseType)
        {
            DatabaseType = databaseType;
        }

        public SpecialDbTypes DatabaseType { get; }
    }
}

namespace Umbraco.Core.Persistence.SqlSyntax
{
    public interface ISqlSyntaxProvider
    {
    }

    public static class SqlSyntaxContext
    {
        public static ISqlSyntaxProvider SqlSyntaxProvider { get; set; }
    }
}

namespace Umbraco.Core.Persistence.Querying
{
    internal static class NamespaceMarker
    {
    }
}
