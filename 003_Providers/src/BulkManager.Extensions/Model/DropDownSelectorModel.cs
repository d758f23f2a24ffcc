/*
 * JSON shapes of a drop-down exchanged with the back-office page; JsonProperty fixes the names the
 * client sees as items, selectedItem, name, value and bag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BulkManager.Extensions.Model
{
    /// <summary>
    /// A drop-down: its items and the name of the selected one.
    /// </summary>
    public class DropDownSelectorModel
    {
        public DropDownSelectorModel()
        {
            // The list starts empty so items can be added without a null check and an empty
            // drop-down serializes as an empty array.
            DropDownItems = new List<NameValue>();
        }

        [JsonProperty("items")]
        public List<NameValue> DropDownItems { get; set; }

        [JsonProperty("selectedItem")]
        public string SelectedItem { get; set; }
    }

    public class NameValue
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("bag")]
        public IDictionary<string, object> Bag { get; set; }
    }
}
