/*
 * Checkbox list model whose ticked entries count as the filter value and are read back as numeric
 * ids.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using System.Collections.Generic;
    using System.Linq;

    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.UI.Model.Fields;

    using PackageGarden.Licensing.Extensions;

    public class ContentTypeFilterModel : CheckBoxItemsModel, IFilterItemModel
    {
        #region Public Properties

        public bool IncludeInQuery => this.ListItems.Any(o => o.Selected);

        /// <summary>
        /// Parses each selected Name to an int, mapping a null from ToInt to 0. Ticking "12" and
        /// "15" gives [12, 15], and no ticks give an empty list.
        /// </summary>
        public List<int> SelectedIds => this.IncludeInQuery ? this.SelectedItems.Select(o => o.Name.ToInt().GetValueOrDefault()).ToList() : new List<int>();

        #endregion
    }
}
