/*
 * Models the property-mapping part of the change-document-type dialog. FieldMapping holds an Item
 * string and a list of FieldMappingItem rows, all serialized under camelCase JSON names. Each row
 * pairs a source property's alias and name with a dropdown for the target field. PropertyMapping
 * is a separate pair of source and target PropertyInfo values fixed at construction.
 */
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Providers.FieldConverter;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BulkManager.Providers.BulkActionProviders.Content.ChangeContentType
{
    public class FieldMapping
    {
        private string _item;
        private List<FieldMappingItem> _items;

        /// <summary>
        /// Starting with an empty list lets code that builds a FieldMapping this way add or
        /// enumerate rows without a null check; the public setter can still replace the list.
        /// </summary>
        public FieldMapping()
        {
            Items = new List<FieldMappingItem>();
        }

        [JsonProperty("item")]
        public string Item
        {
            get { return _item; }
            set { _item = value; }
        }

        [JsonProperty("items")]
        public List<FieldMappingItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
    }

    public class FieldMappingItem
    {
        private string _sourcePropertyAlias;
        private string _sourcePropertyName;
        /// <summary>
        /// Unlike FieldMapping's list, this dropdown is not created by the constructor, so it stays
        /// null until it is set.
        /// </summary>
        private DropDownSelectorModel _targetField;

        public FieldMappingItem()
        {
        }


        [JsonProperty("sourcePropertyAlias")]
        public string SourcePropertyAlias
        {
            get { return _sourcePropertyAlias; }
            set { _sourcePropertyAlias = value; }
        }

        [JsonProperty("sourcePropertyName")]
        public string SourcePropertyName
        {
            get { return _sourcePropertyName; }
            set { _sourcePropertyName = value; }
        }

        [JsonProperty("targetField")]
        public DropDownSelectorModel TargetField
        {
            get { return _targetField; }
            set { _targetField = value; }
        }
    }

    public class PropertyMapping
    {
        private PropertyInfo _source;
        private PropertyInfo _target;

        /// <summary>
        /// Neither Source nor Target has a public setter, so the pair is fixed once it is built.
        /// </summary>
        public PropertyMapping(PropertyInfo source, PropertyInfo target)
        {
            this._source = source;
            this._target = target;
        }

        public PropertyInfo Source
        {
            get { return _source; }
            private set { _source = value; }
        }

        public PropertyInfo Target
        {
            get { return _target; }
            private set { _target = value; }
        }
    }
}
