namespace BulkManager.Extensions.Providers.Filter
{
    /// <summary>
    /// Marker interface for items on the Filter property of the AdvancedFilterItem
    /// </summary>
    public interface IFilterItemModel
    {
        /// <summary>
        /// If its set to false the item will not be included in the SQL query
        /// This is usefull if the option is for only frontend LogicCount or filter is user to filter DropDownSelector and MultipleSelector items
        /// </summary>
        bool IncludeInQuery { get; }
    }
}
