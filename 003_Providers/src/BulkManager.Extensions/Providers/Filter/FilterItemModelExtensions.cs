namespace BulkManager.Extensions.Providers.Filter
{
    public static class FilterItemModelExtensions
    {
        /// <summary>
        /// The filter value as the filter model of type T, or null when it is another model.
        /// </summary>
        public static T Cast<T>(IFilterItemModel value) where T : class, IFilterItemModel
        {
            return value as T;
        }
    }
}
