/*
 * Maps between names shown in the UI and stored values, using pre-values read from a field
 * configuration type. GetConfig creates a new T on each call and flattens its pre-value entries
 * into name/value pairs, where each name is the integer key as text. FromUIValue looks up a value
 * by its name, and ToUIValue looks up a name by its value.
 */
using System.Collections.Generic;
using System.Linq;
using BulkManager.Extensions.Model;
using BulkManager.UI.Definition;
using BulkManager.Extensions.Extensions;

namespace BulkManager.UI.ValueConverters
{
    public class ConfigurationValueConverter<T> : IFieldValueConverter
        where T : IFieldConfiguration, new()
    {
        /// <summary>
        /// From value => return dictionary id
        /// </summary>
        /// <param name="o">The originating object</param>
        /// <returns></returns>
        public object FromUIValue(object o)
        {
            // The name is matched with Equals against the incoming object, so a name that arrives
            // as a non-string does not match, and no match gives null.
            var nameValue = GetConfig().FirstOrDefault(c => c.Name.Equals(o));
            return nameValue != null ? nameValue.Value : null;
        }

        /// <summary>
        /// To value => return dictionary
        /// </summary>
        /// <param name="o">The originating object</param>
        /// <returns></returns>
        public object ToUIValue(object o)
        {
            var config = GetConfig();
            var first = config.FirstOrDefault(c => c.Value.Equals(o.AsString()));
            var name = first != null ? first.Name : null;
            if (name == null)
            {
                // A value that is not found falls back to the first configured name; the result is
                // null only when the configuration has no entries.
                var nameValue = config.FirstOrDefault();
                if (nameValue == null)
                {
                    return null;
                }
                name = nameValue.Name;
            }
            return name;
        }

        /// <summary>
        /// Get configuration datatype
        /// </summary>
        /// <returns></returns>
        public List<NameValue> GetConfig()
        {
            IFieldConfiguration config = new T();
            return config.GetConfig().SelectMany<KeyValuePair<string, object>, NameValue>(p =>
            {
                var nameValues = new List<NameValue>();
                // A config entry whose value is not an int-keyed dictionary of pre-values adds
                // nothing.
                var preValues = p.Value as Dictionary<int, IDictionary<string, object>>;
                if (preValues == null) return nameValues;
                nameValues.AddRange(preValues.Select(c => new NameValue
                {
                    Name = c.Key.AsString(),
                    Value = c.Value["value"].AsString()
                }));
                return nameValues;

            }).ToList();
        }
    }
}
