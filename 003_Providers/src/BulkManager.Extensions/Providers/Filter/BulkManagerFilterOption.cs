/*
 * Abstract description of one filter option, serialized to JSON with its alias, operators, name,
 * type, sort order and default-selected flag. DefaultValue is excluded from JSON. Subclasses can
 * build their Operators list with InitializeOperators.
 */
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Model;
using Newtonsoft.Json;
using System;
using Umbraco.Core;

namespace BulkManager.Extensions.Providers.Filter
{
    public abstract class BulkManagerFilterOption
    {
        [JsonProperty("providerAlias")]
        public abstract string ProviderAlias { get; }

        [JsonProperty("operators")]
        public abstract DropDownSelectorModel Operators { get; }

        [JsonProperty("name")]
        public abstract string Name { get; }

        [JsonProperty("type")]
        public abstract string Type { get; }

        [JsonProperty("sortOrder")]
        public abstract int SortOrder { get; }

        [JsonIgnore]
        public abstract IFilterItemModel DefaultValue { get; }

        [JsonProperty("defaultSelected")]
        public abstract bool DefaultSelected { get; }

        /// <summary>
        /// Takes the operator names in the order given. An empty call yields a model with no
        /// dropdown items.
        /// </summary>
        protected DropDownSelectorModel InitializeOperators(params string[] operators)
        {
            DropDownSelectorModel ddlist = new DropDownSelectorModel();
            foreach (string op in operators)
            {
                // Name keeps the raw operator, while Value holds localized text from the key
                // formed by appending "Name", so "equals" looks up "equalsName".
                ddlist.DropDownItems.Add(new NameValue() { Name = op, Value = TranslationHelper.Localize(string.Format("{0}Name", op)) });
            }

            return ddlist;
        }
    }
}
