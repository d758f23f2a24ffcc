/*
 * Discovers every class derived from BulkManagerProvider, caches the types, and serves new
 * instances of the supported ones. GetAll, Single and Search all start from GetAvailableProviders,
 * which fills the type cache on first use and creates a new instance of each type per call. Single
 * identifies a provider by the Id on its BulkManagerProviderAttribute, and Search resolves a
 * provider that way before passing the query to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Helpers.TypeHelpers;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;

namespace BulkManager.Core.Repositories.BulkManager
{
    public class BulkManagerRepository : SingleTon<BulkManagerRepository>, IBulkManagerProviderRepository
    {
        /// <summary>
        /// Null until first use; it holds types, not instances, so IsSupported is read again on
        /// every lookup.
        /// </summary>
        private List<Type> _availableProviders;
        private readonly object _availableProvidersLocker = new object();

        public BulkManagerRepository() {}

        public List<BulkManagerProvider> GetAll()
        {
            return GetAvailableProviders();
        }

        public BulkManagerProvider Single(string id)
        {
            // Pairs each supported provider with its BulkManagerProviderAttribute and returns the
            // first whose Id equals id exactly, or null when none does.
            return GetAvailableProviders().Select(o => new {provider = o, attribute = AttributeHelper.GetAttributes<BulkManagerProviderAttribute>(o).FirstOrDefaultCustom()})
                .Where(o => o.attribute.Id == id)
                .Select(data => data.provider)
                .FirstOrDefault();
        }

        /// <summary>
        /// Refreshes the cached providers (<see cref="_availableProviders"/>.
        /// </summary>
        private void FillAvailableProvidersInfo()
        {
            lock (_availableProvidersLocker)
            {
                var availableProviders = new List<Type>();
                IEnumerable<Type> typeList = TypeFinder.FindClassesOfType<BulkManagerProvider>(false);
                foreach (Type type in typeList)
                {
                    if (type != typeof (BulkManagerProvider))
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
        private List<BulkManagerProvider> GetProvidersFromTypes()
        {
            // Unsupported providers are still constructed but then dropped, so GetAll and Single
            // never return them.
            return _availableProviders.Select(t => Activator.CreateInstance(t) as BulkManagerProvider).Where(o => o.IsSupported).ToList();
        }

        private List<BulkManagerProvider> GetAvailableProviders()
        {
            if (_availableProviders == null)
            {
                FillAvailableProvidersInfo();
            }

            return GetProvidersFromTypes();
        }

        public IEnumerable<DataRow> Search(string providerId, List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection)
        {
            // providerId must name a supported provider, because the result of Single is used
            // without a null check.
            return Single(providerId).Search(queryFilters, columns, orderByColumn, orderByDirection).AsEnumerable();
        }
    }

}
