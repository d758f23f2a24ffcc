/*
 * Abstract base for providers that feed the bulk manager. Subclasses supply columns, filter
 * options and a Search that returns a DataTable. The base constructor fills Id, Icon and SortOrder
 * from a BulkManagerProviderAttribute on the subclass. Subclasses get helpers for appending an
 * ORDER BY clause, choosing a column display type from a property editor alias, and sorting filter
 * options. ColumnInfo describes one column for JSON serialization.
 */
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.Filter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Umbraco.Core.Logging;
using Umbraco.Core.Models;
using Umbraco.Core.Services;

namespace BulkManager.Extensions.Providers.BulkManager
{
    public abstract class BulkManagerProvider
    {
        public abstract string Name { get; }
        public string Id { get; private set; }

        public virtual bool IsSupported
        {
            get
            {
                return true;
            }
        }

        public string Icon { get; private set; }

        public int SortOrder { get; private set; }

        public abstract List<ColumnInfo> GetColumns();
        public abstract List<BulkManagerFilterOption> FilterOptions();
        public abstract DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection);

        protected BulkManagerProvider()
        {
            // Runs before the subclass constructor body; with no attribute, Id and Icon stay null
            // and SortOrder stays 0.
            DescribeBulkManagerProviderByAttribute();
        }

        private void DescribeBulkManagerProviderByAttribute()
        {
            var attribute = this.GetAttributes<BulkManagerProviderAttribute>().FirstOrDefault();
            if (attribute != null)
            {
                Id = attribute.Id;
                Icon = attribute.Icon;
                SortOrder = attribute.SortOrder;
            }
        }

        protected virtual void AppendOrderBy(StringBuilder sb, string orderByField, OrderByDirection orderByDirection)
        {
            if (!String.IsNullOrWhiteSpace(orderByField))
            {
                // Doubling "]" keeps a name such as a]b inside one bracketed identifier, [a]]b];
                // the enum prints its name, so the clause ends in Asc or Desc. A blank field
                // appends nothing.
                sb.Append(string.Format(" ORDER BY [{0}] {1}", orderByField.Replace("]", "]]"), orderByDirection));
            }
        }

        /// <summary>
        /// Gives "PropertyRender" only for the two aliases tested below; every other alias gets the
        /// same default as ColumnInfo.
        /// </summary>
        protected string GetPropertyRenderType(string propertyEditorAlias)
        {
            if (PropertyRenders(propertyEditorAlias))
            {
                return "PropertyRender";
            }

            return "TextboxMultiple";
        }

        private bool PropertyRenders(string propertyEditorAlias)
        {
            // Case-sensitive comparison, and a null alias throws here.
            return propertyEditorAlias.Equals("Umbraco.ContentPickerAlias") || propertyEditorAlias.Equals("Umbraco.ImageCropper");
        }

        protected List<BulkManagerFilterOption> GenerateFilterOptions(params BulkManagerFilterOption[] options)
        {
            var defaultOptions = new List<BulkManagerFilterOption>();
            defaultOptions.AddRange(options);

            // OrderBy is stable, so options with equal SortOrder keep their argument order.
            return defaultOptions.OrderBy(o => o.SortOrder).ToList();
        }
    }

    public class ColumnInfo
    {
        public ColumnInfo()
        {
            // default display type
            this.DisplayType = "TextboxMultiple";
        }

        [JsonProperty("alias")]
        public string Alias { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("propertyTypeAlias")]
        public string PropertyTypeAlias { get; set; }

        [JsonProperty("displayType")]
        public string DisplayType { get; set; }

        [JsonProperty("selected")]
        public bool Selected { get; set; }

        [JsonProperty("isPrimaryKey")]
        public bool IsPrimaryKey { get; set; }

        [JsonProperty("dbType")]
        public string DBType { get; set; }

        [JsonProperty("dynamicType")]
        public bool DynamicType { get; set; }       
    }
}
