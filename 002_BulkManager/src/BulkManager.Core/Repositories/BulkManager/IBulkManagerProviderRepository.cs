using System.Collections.Generic;
using System.Data;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Extensions.Providers.BulkManager;

/// <summary> The BulkManagerProviderRepository interface. </summary>
internal interface IBulkManagerProviderRepository
{
    /// <summary> The GetAll. </summary>
    /// <returns> The <see cref="List{BulkManagerProvider}"/>. </returns>
    List<BulkManagerProvider> GetAll();

    /// <summary> The Single. </summary>
    /// <param name="id"> The id. </param>
    /// <returns> The <see cref="BulkManagerProvider"/>. </returns>
    BulkManagerProvider Single(string id);

    /// <summary> The Search. </summary>
    /// <param name="id"> The id. </param>
    /// <param name="filters"> The filters. </param>
    /// <param name="columns"> The list of columns. </param>
    /// <param name="orderBy"> The order by.</param>
    /// <param name="orderByDirection"> The order by direction.</param>
    /// <returns> The matching rows. </returns>
    IEnumerable<DataRow> Search(string id, List<BulkManagerFilterItem> filters, List<ColumnInfo> columns, string orderBy, OrderByDirection orderByDirection);
}
