using System.Collections.Generic;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Core.Models;

/// <summary>
/// Tracks bulk action runs by id. Start registers and runs an action, GetProgress reports its
/// status, and RemoveItemFromQueue drops the entry.
/// </summary>
internal interface IBulkActionQueue
{
    /// <summary> Starts the specified bulk action item id. </summary>
    /// <param name="bulkActionItemId"> The bulk action item id. </param>
    /// <param name="bulkActionProvider"> The bulk action provider. </param>
    /// <param name="selected"> The selected. </param>
    /// <param name="userId"> The User Id. </param>
    /// <returns> <see cref="BulkActionItem"/> instance. </returns>
    BulkActionItem Start(string bulkActionItemId, BulkActionProvider bulkActionProvider, List<string> selected, int userId);

    /// <summary>  Removes the item from queue. </summary>
    /// <param name="bulkActionItemId"> The bulk action item id. </param>
    void RemoveItemFromQueue(string bulkActionItemId);

    /// <summary>  Gets the progress. </summary>
    /// <param name="bulkActionItemId"> The bulk action item id. </param>
    /// <returns> <see cref="BulkActionStatus"/> instance. </returns>
    BulkActionStatus GetProgress(string bulkActionItemId);
}
