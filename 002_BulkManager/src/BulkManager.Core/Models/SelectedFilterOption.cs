/*
 * Pairs a filter type name and the chosen operator with a typed value constrained to
 * IFilterItemModel.
 */
using BulkManager.Extensions.Providers.Filter;

namespace BulkManager.Core.Models
{
    public class SelectedFilterOption<T> where T : IFilterItemModel
    {
        public string Type { get; set; }
        public string SelectedOperator { get; set; }
        public T Value { get; set; }
    }
}
