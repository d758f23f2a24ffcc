/*
 * Builds and maintains the filter state passed between a bulk manager provider and its view
 * models. EnsureFilter fills a filter that has no rows with the provider's default-selected
 * options, turns them into view-model rows whose values are JSON text, and then always reattaches
 * the provider's options through EnsureOptions. ToFilterItems turns posted rows back into typed
 * items, and GetSelectedItems picks out those of one model type that are marked for the query.
 * UpdateRow resets the single row flagged for update to its option's operators, type and default
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using BulkManager.Core.Extensions;
using BulkManager.Core.Models;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;

namespace BulkManager.Providers.Extensions
{
    public static class BulkManagerFilterExtensions
    {
        public static BulkManagerFilter EnsureFilter(this BulkManagerProvider provider, BulkManagerFilter currentFilter)
        {
            var items = new List<BulkManagerFilterItem>();
            // Defaults are applied only when FilterItems is null or empty, so a filter that
            // already has rows keeps them as they are.
            if (currentFilter.FilterItems == null || !currentFilter.FilterItems.Any())
            {
                foreach (BulkManagerFilterOption option in provider.FilterOptions().Where(x => x.DefaultSelected))
                {
                    var item = new BulkManagerFilterItem
                    {
                        Alias = option.ProviderAlias,
                        Value = option.DefaultValue,
                        Name = option.Name,
                        Type = option.Type
                    };
                    item.Operators = option.Operators;
                    // The first operator is preselected when there is one; with no drop-down
                    // items, SelectedItem stays as the option supplied it.
                    if (item.Operators.DropDownItems != null && item.Operators.DropDownItems.Any())
                    {
                        item.Operators.SelectedItem = item.Operators.DropDownItems.First().Name;
                    }
                    items.Add(item);
                }
                // The rows keep the order of the provider's default-selected options.
                currentFilter.FilterItems = currentFilter.FilterItemToVM(items);
            }
            // Options are reattached on every call, whether or not defaults were just applied.
            currentFilter = provider.EnsureOptions(currentFilter);
            return currentFilter;
        }

        /// <summary>
        /// Each Value is serialized with ToJSON, so the view-model rows carry text rather than
        /// model objects, and the input order is kept.
        /// </summary>
        public static List<BulkmanagerFilterItemVm> FilterItemToVM(this BulkManagerFilter currentFilter, List<BulkManagerFilterItem> items)
        {
            var result = new List<BulkmanagerFilterItemVm>();
            foreach (BulkManagerFilterItem item in items)
            {
                result.Add(new BulkmanagerFilterItemVm
                {
                    Alias = item.Alias,
                    Name = item.Name,
                    Operators = item.Operators,
                    Type = item.Type,
                    Value = item.Value.ToJSON()
                });
            }
            return result;
        }

        /// <summary>
        /// Reverses FilterItemToVM, with ConvertFilterItemValue restoring each value; rows whose
        /// Alias is null, empty or whitespace are dropped.
        /// </summary>
        public static List<BulkManagerFilterItem> ToFilterItems(this List<BulkmanagerFilterItemVm> items)
        {
            var result = new List<BulkManagerFilterItem>();
            foreach (BulkmanagerFilterItemVm item in items)
            {
                if (!string.IsNullOrWhiteSpace(item.Alias))
                {
                    result.Add(new BulkManagerFilterItem
                    {
                        Name = item.Name,
                        Value = item.ConvertFilterItemValue(),
                        Operators = item.Operators,
                        Type = item.Type,
                        Alias = item.Alias
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// DefaultValue is serialized with ToJSON, the same text form that FilterItemToVM gives row
        /// values.
        /// </summary>
        public static List<BulkManagerFilterOptionVm> ToFilterOptionsVm(this List<BulkManagerFilterOption> filterOptions)
        {
            var result = new List<BulkManagerFilterOptionVm>();
            foreach (BulkManagerFilterOption option in filterOptions)
            {
                result.Add(new BulkManagerFilterOptionVm
                {
                    Name = option.Name,
                    DefaultValue = option.DefaultValue.ToJSON(),
                    Operators = option.Operators,
                    ProviderAlias = option.ProviderAlias,
                    Type = option.Type
                });
            }
            return result;
        }

        public static BulkManagerFilter EnsureOptions(this BulkManagerProvider provider, BulkManagerFilter currentFilter)
        {
            currentFilter.FilterOptions = provider.FilterOptions().ToFilterOptionsVm();
            return currentFilter;
        }

        public static BulkManagerFilter UpdateRow(this BulkManagerFilter currentFilter)
        {
            // Only the first flagged row is handled per call; any other flagged rows keep their
            // flag for a later call.
            BulkmanagerFilterItemVm row = currentFilter.FilterItems.FirstOrDefault(x => x.ShouldUpdate);
            if (row == null)
            {
                return currentFilter;
            }
            row.ShouldUpdate = false;
            // The flag and value are cleared before the option lookup, so a row whose alias
            // matches no option ends up with a null value but keeps its old operators and type.
            row.Value = null;

            BulkManagerFilterOptionVm option = currentFilter.FilterOptions.FirstOrDefault(x => x.ProviderAlias == row.Alias);
            if (option == null)
            {
                return currentFilter;
            }
            row.Operators = option.Operators;

            // With null DropDownItems, or an empty list, SelectedItem keeps whatever the option's
            // operators already hold.
            NameValue firstOperator = option.Operators.DropDownItems != null
                ? option.Operators.DropDownItems.FirstOrDefault()
                : null;
            if (firstOperator != null)
            {
                row.Operators.SelectedItem = firstOperator.Name;
            }
            row.Type = option.Type;
            // DefaultValue is the JSON text from ToFilterOptionsVm, so the reset row matches the
            // form of the other row values.
            row.Value = option.DefaultValue;
            return currentFilter;
        }

        /// <summary>
        /// Items pass only if Value is a T with IncludeInQuery set; a null Value fails the type
        /// test. Each result pairs the selected operator name with the value cast to T.
        /// </summary>
        public static List<SelectedFilterOption<T>> GetSelectedItems<T>(this IEnumerable<BulkManagerFilterItem> items) where T : class, IFilterItemModel
        {
            var result = new List<SelectedFilterOption<T>>();
            foreach (BulkManagerFilterItem item in items.Where(x => x.Value is T && x.Value.IncludeInQuery))
            {
                result.Add(new SelectedFilterOption<T>
                {
                    SelectedOperator = item.Operators.SelectedItem,
                    Value = FilterItemModelExtensions.Cast<T>(item.Value)
                });
            }
            return result;
        }
    }
}
