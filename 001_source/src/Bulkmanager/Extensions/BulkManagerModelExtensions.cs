/*
 * Moves a BulkManagerModel to and from its saved StateModel form and builds its tree path. Saving
 * copies the name, columns, filter and flags, and stamps the current backoffice user's id.
 * Restoring loads the state by id and merges it into the live columns and filter options. Because
 * of that merge, only columns and filter fields the provider still offers survive, whatever the
 * saved state holds.
 */
using BulkManager.Core.Helpers;
using BulkManager.Extensions.Helpers;
using System;
using System.Linq;
using BulkManager.Core.Models;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.Extensions;
using BulkManager.UI.TypeExtensions;
using Bulkmanager.Model;
using System.Collections.Generic;
using BulkManager.Core.Extensions;

namespace Bulkmanager.Extensions
{
    public static class BulkManagerModelExtensions
    {
        public static StateModel ToStateModel(this BulkManagerModel model)
        {
            return new StateModel
            {
                Name = model.SaveAs,
                Id = model.Id,
                BindDataOnLoad = model.ShowDataDirectly,
                Columns = model.Columns,
                Filter = model.Filter,
                ProviderId = model.ProviderId,
                ThisUser = model.ThisUser,
                UserId = ContextHelper.UmbracoContext.Security.GetUserId()
            };
        }

        /// <summary>
        /// For provider "members" with no state, this gives
        /// ["-1","bulkmanager","bulkmanagerprovider-members"]. A saved state adds a fourth
        /// "bulkmanagersaveditem-{id}" node.
        /// </summary>
        public static void SetPath(this BulkManagerModel model, string providerId, Guid stateId)
        {
            model.Path = stateId == Guid.Empty ? new[] { "-1", "bulkmanager", string.Format("bulkmanagerprovider-{0}", providerId) } : new[] { "-1", "bulkmanager", string.Format("bulkmanagerprovider-{0}", providerId), string.Format("bulkmanagersaveditem-{0}", stateId) };
        }

        public static BulkManagerModel CopyToModel(this BulkManagerModel model, Guid stateId)
        {
            // Guid.Empty means a fresh search, so there is nothing to merge.
            if (stateId == Guid.Empty) return model;

            var state = StateHelper.InitializeState(stateId);
            // When the id is unknown, the model keeps the provider defaults and gets a message.
            if (state == null)
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerGeneral/unknownSavedSearch"));
                return model;
            }

            model.Id = state.Id;
            model.ShowDataDirectly = state.BindDataOnLoad;
            model.SaveAs = state.Name;
            model.ThisUser = state.ThisUser;
            model.Columns = MergeColumns(model.Columns, state.Columns);
            model.Filter = MergeFilter(model.Filter, state.Filter);

            return model;
        }

        /// <summary>
        /// Only the Selected flag is copied across. Saved columns the provider no longer has are
        /// ignored, and provider columns missing from the state keep their current flag.
        /// </summary>
        private static List<ColumnInfo> MergeColumns(List<ColumnInfo> source, List<ColumnInfo> stateColumns)
        {
            foreach (var column in stateColumns)
            {
                var rowModel = source.FirstOrDefault(r => r.Alias == column.Alias);

                if (rowModel != null)
                {
                    rowModel.Selected = column.Selected;
                }
            }

            return source;
        }

        /// <summary>
        /// Rebuilds the filter rows from the saved state. The name, type and operator list come
        /// from the provider's current options, while the value and chosen operator come from the
        /// state. Saved rows whose alias matches no current option are dropped.
        /// </summary>
        private static BulkManagerFilter MergeFilter(BulkManagerFilter source, BulkManagerFilter stateFilter)
        {
            source.FilterItems = new List<BulkManager.Extensions.Model.Filter.BulkmanagerFilterItemVm>();
            foreach (var filterItem in stateFilter.FilterItems)
            {
                var rowModel = source.FilterOptions.FirstOrDefault(r => r.ProviderAlias == filterItem.Alias);

                if (rowModel == null)
                    continue;

                var model = new BulkManager.Extensions.Model.Filter.BulkmanagerFilterItemVm { Alias = rowModel.ProviderAlias, Value = filterItem.Value, Name = rowModel.Name, Type = rowModel.Type, Operators = new BulkManager.Extensions.Model.DropDownSelectorModel { DropDownItems = rowModel.Operators.DropDownItems, SelectedItem = filterItem.Operators?.SelectedItem } };
                // A saved operator that is no longer offered falls back to the first operator. For
                // example, a saved "contains" against a list of only "equals" and "notEquals"
                // becomes "equals". An empty operator list keeps the saved choice as it is.
                if (model.Operators.DropDownItems.Any() && !model.Operators.DropDownItems.Any(o => o.Name == model.Operators.SelectedItem))
                {
                    model.Operators.SelectedItem = model.Operators.DropDownItems.First().Name;
                }

                source.FilterItems.Add(model);
            }

            return source;
        }
    }
}
