/*
 * Reads a named column of the reader's current row into a CLR type, turning DBNull into null, 0,
 * Guid.Empty or false, and accepting guids and booleans in the different forms providers return
 * them.
 */
namespace BulkManager.Core.Extensions
{
    using System;
    using System.Data;

    /// <summary>
    /// Reads the columns of a data reader by name.
    /// </summary>
    public static class DataReaderExtensions
    {
        public static string GetString(this IDataReader reader, string column)
        {
            var value = reader[column];
            return value == DBNull.Value ? null : Convert.ToString(value);
        }

        public static int GetInt(this IDataReader reader, string column)
        {
            var value = reader[column];
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        public static Guid GetGuid(this IDataReader reader, string column)
        {
            var value = reader[column];
            if (value is Guid)
            {
                return (Guid)value;
            }

            // A guid stored as binary is built from its bytes, DBNull becomes Guid.Empty, and any
            // other value is parsed from its text, which throws when the text is not a guid.
            var bytes = value as byte[];
            return bytes != null ? new Guid(bytes) : value == DBNull.Value ? Guid.Empty : Guid.Parse(value.ToString());
        }

        public static bool GetBoolean(this IDataReader reader, string column)
        {
            var value = reader[column];
            if (value is bool)
            {
                return (bool)value;
            }

            // Booleans held as numbers or text count as true only for "1" or "true" in any case;
            // DBNull gives empty text and so false.
            var text = Convert.ToString(value);
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
