/*
 * Spreads a check box list's items over the given number of columns, filling each column top to
 * bottom before moving to the next one.
 */
using BulkManager.UI.Model.Fields;

// ReSharper disable once CheckNamespace
namespace BulkManager.UI.TypeExtensions
{
    public static class CheckBoxItemsModelExtensions
    {
        public static void SetColumns(this CheckBoxItemsModel fields, int columns)
        {
            var i = 0;
            var colcounter = 1;
            if (fields.ListItems.Count > 0)
            {
                // Rounds up: 10 items in 3 columns gives 4 per column, so the items get columns
                // 1,1,1,1,2,2,2,2,3,3.
                var itemsPerColumn = (fields.ListItems.Count + columns - 1) / columns;
                foreach (var listItem in fields.ListItems)
                {
                    listItem.Column = colcounter;
                    i++;
                    if (i >= itemsPerColumn)
                    {
                        i = 0;
                        colcounter++;
                    }
                }
            }
        }
    }
}
