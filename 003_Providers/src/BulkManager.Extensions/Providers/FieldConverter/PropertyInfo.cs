/*
 * Describes a property by alias, name, editor alias and sort order, along with its prevalue
 * settings and the properties it may convert to.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BulkManager.Extensions.Providers.FieldConverter
{
    public class PropertyInfo
    {
        public PropertyInfo()
        {
            // Both collections start empty rather than null, but the public setters can still
            // replace them with null.
            this.PrevalueConfiguration = new ConcurrentDictionary<string, object>();
            this.AllowedTargetProperties = new List<PropertyInfo>();
        }

        public string Alias { get; set; }

        public string Name { get; set; }

        public string PropertyEditorAlias { get; set; }

        public int SortOrder { get; set; }

        public IDictionary<string, object> PrevalueConfiguration { get; set; }

        public List<PropertyInfo> AllowedTargetProperties { get; set; }
    }
}
