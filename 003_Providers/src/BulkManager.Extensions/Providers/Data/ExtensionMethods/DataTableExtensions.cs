/*
 * Loads a data reader into a DataTable by column name, then adds any requested ColumnInfo alias
 * that the query did not return, so later code can index every expected column.
 */
using System.Collections.Generic;
using System.Data;
using BulkManager.Extensions.Providers.BulkManager;

namespace BulkManager.Extensions.Providers.Data.ExtensionMethods
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Fills the table with the rows of the reader; a requested column that the query does not return is added empty.
        /// </summary>
        public static void Load(this DataTable table, IDataReader reader, List<ColumnInfo> columns)
        {
            // Columns are created as object before reading so values of any provider type fit; a
            // column already in the table is reused.
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (!table.Columns.Contains(reader.GetName(i)))
                {
                    table.Columns.Add(reader.GetName(i), typeof(object));
                }
            }

            while (reader.Read())
            {
                var row = table.NewRow();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    // Values are placed by name, so if the reader returns two fields with the same
                    // name the later overwrites the earlier in the row.
                    row[reader.GetName(i)] = reader.GetValue(i);
                }
                table.Rows.Add(row);
            }

            foreach (var column in columns)
            {
                if (!table.Columns.Contains(column.Alias))
                {
                    // Added after the rows are loaded, so this column holds DBNull in every one of
                    // them.
                    table.Columns.Add(column.Alias, typeof(object));
                }
            }
        }
    }
}
