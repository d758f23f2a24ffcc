using System.Collections.Generic;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Core.Repositories.BulkActions
{
    /// <summary> The BulkActionProviderRepository interface. </summary>
    public interface IBulkActionProviderRepository
    {
        /// <summary> Gets the specified bulk action provider id. Returns null if the provider is not registered.</summary>
        /// <param name="bulkActionProviderId"> The bulk action provider id. </param>
        /// <returns> The <see cref="BulkActionProvider"/>. </returns>
        BulkActionProvider Single(string bulkActionProviderId);

        /// <summary> Gets all bulk action providers for selected bulk manager. </summary>
        /// <param name="bulkManagerId"> The bulk manager id. </param>
        /// <returns> List of providers. </returns>
        List<BulkActionProvider> GetAll(string bulkManagerId);

        /// <summary> Executes the specified bulk action provider. </summary>
        /// <param name="bulkAction"> The bulk action. </param>
        /// <param name="id"> The id. </param>
        /// <param name="selected"> The selected. </param>
        /// <param name="userId"> The User Id. </param>
        void Execute(BulkActionProvider bulkAction, string id, List<string> selected, int userId);
    }
}
