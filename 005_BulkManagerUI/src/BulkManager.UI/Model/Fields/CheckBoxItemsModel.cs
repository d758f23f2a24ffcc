/*
 * Model for a group of checkboxes laid out over Columns columns, with 1 as the default. Each
 * ListItem carries a name, a value, a column, a selected flag and a show-title flag. SelectedItems
 * gives back only the checked items.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Fields
{
    public class CheckBoxItemsModel
    {
        public CheckBoxItemsModel()
        {
            ListItems = new List<ListItem>();
            Columns = 1;
        }

        [JsonProperty("listItems")]
        public List<ListItem> ListItems { get; set; }

        public List<ListItem> SelectedItems
        {
            // A new filtered list is built on every read, so adding to it does not change
            // ListItems. With no JsonProperty attribute, Json.NET still writes it under its own
            // name.
            get { return ListItems.Where(l => l.Selected).ToList(); }
        }

        [JsonProperty("columns")]
        public int Columns { get; set; }
    }

    public class ListItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("column")]
        public int Column { get; set; }

        [JsonProperty("selected")]
        public bool Selected { get; set; }

        [JsonProperty("showTitle")]
        public bool ShowTitle { get; set; }
    }
}
