/*
 * Finds every class derived from BulkActionProvider, caches their types, and returns fresh
 * provider instances on each lookup. Single and GetAll both go through GetAvailableProviders. On
 * first use it fills the type cache, and on every call it instantiates each cached type, so two
 * calls never share provider objects. Execute does no work itself: it passes the provider, id,
 * selected ids and user id on to the bulk action queue singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Helpers;
using BulkManager.Core.Helpers.TypeHelpers;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Core.Repositories.BulkActions
{
    public class BulkActionProviderRepository : SingleTon<BulkActionProviderRepository>, IBulkActionProviderRepository
    {
        /// <summary>
        /// Stays null until the first lookup; after that, only FillAvailableProvidersInfo replaces
        /// it.
        /// </summary>
        private List<Type> _availableProviders;
        private readonly object _availableProvidersLocker = new object();

        public BulkActionProviderRepository()
        {
        }

        /// <summary>
        /// Returns singe provider by its id.
        /// </summary>
        /// <param name="bulkActionId">Provider id.</param>
        /// <returns>Provider instance of type BulkActionProvider.</returns>
        public BulkActionProvider Single(string bulkActionId)
        {
            // Returns null when no provider has this ProviderId; if several share it, the first in
            // discovery order wins.
            return GetAvailableProviders().FirstOrDefault(o => o.ProviderId == bulkActionId);
        }

        public List<BulkActionProvider> GetAll(string bulkManagerId)
        {
            // An unknown bulk manager id yields an empty list rather than null.
            return GetAvailableProviders().Where(o => o.BulkManagerProviderId == bulkManagerId).OrderBy(o => o.SortOrder).ToList();
        }

        public void Execute(BulkActionProvider bulkAction, string id, List<string> selected, int userId)
        {
            SingleTon<BulkActionQueueRepository>.Instance.Start(id, bulkAction, selected, userId);
        }

        /// <summary>
        /// Refreshes the cached providers (<see cref="_availableProviders"/>.
        /// </summary>
        private void FillAvailableProvidersInfo()
        {
            // The new list is built locally and assigned in one step, so readers of the field see
            // either null or a complete list.
            lock (_availableProvidersLocker)
            {
                var availableProviders = new List<Type>();
                IEnumerable<Type> typeList = TypeFinder.FindClassesOfType<BulkActionProvider>(false);
                foreach (Type type in typeList)
                {
                    // Excludes the base type itself so only derived provider types are cached.
                    if (type != typeof(BulkActionProvider))
                    {
                        availableProviders.Add(type);
                    }
                }
                _availableProviders = availableProviders;
            }
        }

        /// <summary>
        /// Retreives all providers who are listed in <see cref="_availableProviders"/>.
        /// </summary>
        private IEnumerable<BulkActionProvider> GetProvidersFromTypes()
        {
            // Each cached type needs a public parameterless constructor for
            // Activator.CreateInstance.
            return _availableProviders.Select(t => Activator.CreateInstance(t) as BulkActionProvider).ToList();
        }

        private IEnumerable<BulkActionProvider> GetAvailableProviders()
        {
            if (_availableProviders == null)
            {
                FillAvailableProvidersInfo();
            }

            return GetProvidersFromTypes();
        }

    }
}
