using BulkManager.UI.Model.Fields;

// ReSharper disable once CheckNamespace
namespace BulkManager.UI.TypeExtensions
{
    public static class CheckBoxItemsModelExtensions
    {
        public static void SetColumns(this CheckBoxItemsModel fields, int colums)
        {
            var i = 0;
            var colcounter = 1;
            if (fields.ListItems.Count > 0)
            {
                var colmgrens = (fields.ListItems.Count + colums - 1) / colums;
                foreach (var listItem in fields.ListItems)
                {
                    listItem.Column = colcounter;
                    i++;
                    if (i >= colmgrens)
                    {
                        i = 0;
                        colcounter++;
                    }
                }
            }
        }
    }
}
