/*
 * Fills a DropDownSelectorModel's DropDownItems and sets SelectedItem to one item's Name. Both
 * AddOptions overloads replace the list rather than append to it. The AddOptionsAndSelectFirst
 * variants must call AddOptions first, because selection reads the freshly filled list. All
 * selection goes through SelectItem, which clamps an index that is past the end.
 */
using System.Collections.Generic;
using BulkManager.Extensions.Model;

// ReSharper disable once CheckNamespace
namespace BulkManager.UI.TypeExtensions
{
    public static class DropDownSelectorModelExtensions
    {
        public static void AddOptionsAndSelectFirst(this DropDownSelectorModel field, IEnumerable<string> items)
        {
            AddOptions(field, items);
            SelectFirst(field);
        }

        public static void AddOptions(this DropDownSelectorModel field, IEnumerable<string> items)
        {
            // Clearing makes repeated calls replace the options; duplicate strings in items are
            // kept as separate entries.
            field.DropDownItems.Clear();

            foreach (var item in items)
            {
                // A plain string serves as both the name and the value.
                field.DropDownItems.Add(new NameValue { Name = item, Value = item });
            }
        }

        public static void AddOptionsAndSelectFirst(this DropDownSelectorModel field, Dictionary<string, string> items)
        {
            AddOptions(field, items);
            SelectFirst(field);
        }

        public static void AddOptions(this DropDownSelectorModel field, Dictionary<string, string> items)
        {
            field.DropDownItems.Clear();

            foreach (var item in items)
            {
                // The key becomes Name, which is what SelectItem stores in SelectedItem; the
                // dictionary value goes into Value.
                field.DropDownItems.Add(new NameValue { Name = item.Key, Value = item.Value });
            }
        }

        /// <summary>
        /// Selects first option in dropdown
        /// </summary>
        /// <param name="field"></param>
        public static void SelectFirst(this DropDownSelectorModel field)
        {
            SelectItem(field, 0);
        }

        /// <summary>
        /// Selects the position of the dropdown
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="nr">The nr.</param>
        public static void SelectItem(this DropDownSelectorModel field, int nr)
        {
            // With an empty list nothing happens, and SelectedItem keeps its previous value.
            if (field.DropDownItems.Count > 0)
            {
                // An index past the end is clamped to the last item: with 3 items, nr 5 becomes 2.
                if (field.DropDownItems.Count <= nr)
                {
                    nr = field.DropDownItems.Count - 1;
                }
                field.SelectedItem = field.DropDownItems[nr].Name;
            }
        }
    }
}
