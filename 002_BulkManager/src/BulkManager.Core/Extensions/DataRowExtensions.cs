/*
 * Builds the search result table: it keeps only the columns marked Selected plus the primary key,
 * and passes each cell through FieldProviderFactory.Parse with the row's id, the column's property
 * type alias and the render type.
 */
namespace BulkManager.Core.Extensions
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using BulkManager.Core.Repositories.FieldProviders;
    using BulkManager.Extensions.Extensions;
    using BulkManager.Extensions.Providers.BulkManager;
    using BulkManager.Extensions.Providers.FieldProvider;

    public static class DataRowExtensions
    {
        /// <summary>
        /// Copies the rows into a table of the selected columns (and the primary key), each cell rendered by the
        /// field providers of its column's property type.
        /// </summary>
        public static DataTable CopyToDataTable(this IEnumerable<DataRow> rows, List<ColumnInfo> columns, RenderType renderType = RenderType.Page)
        {
            var table = new DataTable("Search");
            var outputColumns = columns.Where(c => c.Selected || c.IsPrimaryKey).ToList();
            var primaryKey = columns.FirstOrDefault(c => c.IsPrimaryKey);

            foreach (var column in outputColumns)
            {
                // Columns are typed object so a field provider may return a rendered value of any
                // type.
                table.Columns.Add(column.Alias, typeof(object));
            }

            foreach (var row in rows)
            {
                // The id handed to the field providers is the primary key's value through ToInt,
                // or 0 when there is no primary key or the source row lacks that column.
                var id = primaryKey != null && row.Table.Columns.Contains(primaryKey.Alias) ? row[primaryKey.Alias].ToInt() : 0;
                var newRow = table.NewRow();
                // Columns absent from the source row are skipped and stay DBNull in the new row.
                foreach (var column in outputColumns.Where(c => row.Table.Columns.Contains(c.Alias)))
                {
                    newRow[column.Alias] = FieldProviderFactory.Parse(row[column.Alias], id, column.PropertyTypeAlias, renderType);
                }
                table.Rows.Add(newRow);
            }

            return table;
        }
    }
}
