/*
 * Tests the dictionary provider's search and the dictionary move and delete dialogs against a Site
 * fixture database. DictionarySearchTests seeds two languages and a small key tree, but only while
 * cmsDictionary is empty. It keeps a key-to-id map that Placeholders uses to turn {Key} in
 * expected texts and filter rows into ids. DictionaryActionTests seeds keys with names of their
 * own in each test and drives each dialog over HTTP through RunDialog, in the order Initialize,
 * Execute, GetStatus. Keys and T are shared helpers, and Picked reuses the provider's picker
 * filter to list an item together with its children.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BulkManager.Core.Extensions;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.BulkManagerProviders;
using BulkManager.Providers.Extensions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>
    /// The dictionary manager is hidden in trial: its search runs behind the licence check, on the provider.
    /// Two languages; Footer (Footer.Copyright, Footer.Contact), Header (Header.Title (Header.Title.Sub)), Shop.
    /// </summary>
    public class DictionarySearchTests : IClassFixture<Site>
    {
        /// <summary>
        /// Maps each dictionary key to its primary key, as read when the instance is constructed.
        /// </summary>
        private readonly Dictionary<string, int> ids;

        public DictionarySearchTests(Site site)
        {
            var seed = new Seed(site.Database);
            // xUnit builds a new instance for every test while the class fixture lives on. The
            // emptiness check keeps the tree from being seeded twice.
            if (site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDictionary") == 0)
            {
                // Language 1 supplies the en-US texts. nl-NL is added here, and its id is used for
                // the second translation.
                var nl = seed.Language("nl-NL", "Dutch (Netherlands)");
                // Parent 0 makes a root item. Each tuple pairs a language id with its translation.
                var footer = seed.DictionaryItem("Footer", 0, T(1, "Footer"), T(nl, "Voettekst"));
                seed.DictionaryItem("Footer.Copyright", footer, T(1, "Copyright"), T(nl, "Auteursrecht"));
                // Footer.Contact has no Dutch text, so its nl-NL cell reads DBNull.
                seed.DictionaryItem("Footer.Contact", footer, T(1, "Contact us"));
                var header = seed.DictionaryItem("Header", 0, T(1, "Welcome"), T(nl, "Welkom"));
                var title = seed.DictionaryItem("Header.Title", header, T(1, "Title"), T(nl, "Titel"));
                seed.DictionaryItem("Header.Title.Sub", title, T(1, "Subtitle"), T(nl, "Ondertitel"));
                // Shop has only a Dutch text.
                seed.DictionaryItem("Shop", 0, T(nl, "Winkel"));
            }

            // The query aliases key and pk so that Fetch can fill Row's Name and Id.
            ids = site.Database.Fetch<Row>("SELECT [key] AS Name, pk AS Id FROM cmsDictionary").ToDictionary(r => r.Name, r => r.Id);
        }

        [Fact]
        public void Search_lists_every_key_with_its_translation_in_each_language_column()
        {
            var provider = new BulkManagerDictionaryProvider();
            var columns = provider.GetColumns();
            var defaults = provider.EnsureFilter(new BulkManagerFilter(provider.Id)).FilterItems.ToFilterItems();

            var result = provider.Search(defaults, columns, null, OrderByDirection.Asc);

            // The language columns follow the fixed Id, PropKey and UniqueId columns, one per
            // language.
            Assert.Equal(new[] { "Id", "PropKey", "UniqueId", "en-US", "nl-NL" }, columns.Select(c => c.Alias));
            Assert.Equal(new[] { "stringPredicate", "id", "pickerPredValues" }, provider.FilterOptions().Select(o => o.ProviderAlias));
            Assert.Equal(new[] { "Footer", "Footer.Contact", "Footer.Copyright", "Header", "Header.Title", "Header.Title.Sub", "Shop" }, Keys(result));
            var contact = result.Rows[1];
            // In key order, row 1 is Footer.Contact. Convert.ToInt32 keeps the comparison
            // independent of the id column's numeric type.
            Assert.Equal(new object[] { ids["Footer.Contact"], "Contact us", DBNull.Value }, new[] { Convert.ToInt32(contact["Id"]), contact["en-US"], contact["nl-NL"] });
            Assert.Equal("Winkel", result.Rows[6]["nl-NL"]);
            // Descending by PropKey puts Shop first, followed by the deepest Header keys.
            Assert.Equal(new[] { "Shop", "Header.Title.Sub", "Header.Title" }, Keys(provider.Search(defaults, columns, "PropKey", OrderByDirection.Desc)).Take(3));
        }

        /// <summary>
        /// In key order, rows 4 and 5 are Header and Header.Title. A page render turns the key cell
        /// into JSON with an edit url and the id, while an export render gives the plain key.
        /// </summary>
        [Theory]
        [InlineData(RenderType.Page, "{\"type\":null,\"url\":\"/umbraco#/settings/dictionary/edit/{Header}\",\"title\":\"ID: {Header}\",\"caption\":\"Header\",\"id\":{Header}}")]
        [InlineData(RenderType.Export, "Header")]
        public void A_page_of_the_result_renders_the_key_column(RenderType renderType, string header)
        {
            var provider = new BulkManagerDictionaryProvider();
            var columns = provider.GetColumns();
            // An empty filter list returns every item.
            var rows = provider.Search(new List<BulkManagerFilterItem>(), columns, "PropKey", OrderByDirection.Asc).Rows.Cast<DataRow>();

            var page = rows.Skip(3).Take(2).CopyToDataTable(columns, renderType);

            Assert.Equal(2, page.Rows.Count);
            Assert.Equal(Placeholders(header), page.Rows[0]["PropKey"]);
            Assert.Equal("Titel", page.Rows[1]["nl-NL"]);
        }

        /// <summary>
        /// Rows are written as alias|operator|value and joined with ';', and {Key} stands for the
        /// item's id. With searchText false only the key is matched, so 'titel' finds nothing. With
        /// true the translations are searched too. The last case shows that rows combine with and.
        /// </summary>
        [Theory]
        [InlineData("stringPredicate|Contains|{\"text\":\"title\",\"searchText\":false}", "Header.Title,Header.Title.Sub")]
        [InlineData("stringPredicate|Contains|{\"text\":\"titel\",\"searchText\":false}", "")]
        [InlineData("stringPredicate|Contains|{\"text\":\"titel\",\"searchText\":true}", "Header.Title,Header.Title.Sub")]
        [InlineData("stringPredicate|Contains|{\"text\":\"contact us\",\"searchText\":true}", "Footer.Contact")]
        [InlineData("stringPredicate|NotEquals|{\"text\":\"shop\",\"searchText\":false}", "Footer,Footer.Contact,Footer.Copyright,Header,Header.Title,Header.Title.Sub")]
        [InlineData("pickerPredValues|Equals|{\"id\":{Header},\"includeSelf\":false}", "Header")]
        [InlineData("pickerPredValues|Equals|{\"id\":{Header},\"includeSelf\":true}", "Header,Header.Title")]
        [InlineData("pickerPredValues|Equals|{\"id\":{Header},\"includeSelf\":true};stringPredicate|Contains|{\"text\":\"title\",\"searchText\":false}", "Header.Title")]
        [InlineData("id|Equals|{\"numberSearch\":{Shop}}", "Shop")]
        [InlineData("id|GreaterOrEqual|{\"numberSearch\":{Header}};id|LessOrEqual|{\"numberSearch\":{Header.Title}}", "Header,Header.Title")]
        [InlineData("id|NotEquals|{\"numberSearch\":{Shop}};pickerPredValues|Equals|{\"id\":{Shop},\"includeSelf\":true}", "")]
        public void Filters_narrow_the_search(string rows, string expected)
        {
            var provider = new BulkManagerDictionaryProvider();
            // Placeholders runs before splitting, so the ids are already inside the JSON values.
            // Each row must have all three parts.
            var filters = Placeholders(rows).Split(';').Select(r => r.Split('|')).Select(r => new BulkmanagerFilterItemVm
            {
                Alias = r[0],
                Operators = new DropDownSelectorModel { SelectedItem = r[1] },
                Value = r[2]
            }).ToList().ToFilterItems();

            var result = provider.Search(filters, provider.GetColumns(), null, OrderByDirection.Asc);

            Assert.Equal(expected, string.Join(",", Keys(result)));
        }

        private string Placeholders(string text)
        {
            // Replaces each {Key} with its id, one key at a time. Keys that prefix others, such as
            // Header and Header.Title, don't clash, because the closing brace is part of what is
            // matched.
            return ids.Aggregate(text, (current, id) => current.Replace("{" + id.Key + "}", id.Value.ToString()));
        }

        internal static List<string> Keys(DataTable table)
        {
            // PropKey values in the table's row order.
            return table.Rows.Cast<DataRow>().Select(r => (string)r["PropKey"]).ToList();
        }

        internal static Tuple<int, string> T(int languageId, string text)
        {
            return Tuple.Create(languageId, text);
        }

        /// <summary>
        /// Target of the Fetch mapping in the constructor.
        /// </summary>
        internal class Row
        {
            public string Name { get; set; }
            public int Id { get; set; }
        }
    }

    /// <summary>The dictionary dialogs have no licence check: they run through their controllers.</summary>
    public class DictionaryActionTests : IClassFixture<Site>
    {
        private readonly Site site;
        private readonly Seed seed;

        public DictionaryActionTests(Site site)
        {
            this.site = site;
            seed = new Seed(site.Database);
        }

        [Fact]
        public void Move_reparents_the_selected_items_and_their_children_follow()
        {
            var target = seed.DictionaryItem("MoveTarget");
            var a = seed.DictionaryItem("MoveA", 0, DictionarySearchTests.T(1, "A"));
            var child = seed.DictionaryItem("MoveA.Child", a);
            var b = seed.DictionaryItem("MoveB");
            seed.DictionaryItem("MoveStay");

            // Only a and b are selected. Their child must follow its parent, and MoveStay must
            // remain a root item.
            var status = RunDialog("BulkManagerDictionaryMoveActionsDialogApi", new JObject { ["location"] = new JObject { ["id"] = target } }, a, b);

            Assert.True((bool)status["finished"]);
            // Picked lists the target with its children, so this shows that the moved items now
            // sit under MoveTarget.
            Assert.Equal("MoveA,MoveB,MoveTarget", string.Join(",", Picked(target)));
            Assert.Equal("MoveA,MoveA.Child", string.Join(",", Picked(a)));
            // A root item's parent column reads null.
            Assert.Null(site.Database.ExecuteScalar<string>("SELECT parent FROM cmsDictionary WHERE [key] = 'MoveStay'"));
            // The child keeps its primary key, so it was not recreated by the move.
            Assert.Equal(child, site.Database.ExecuteScalar<int>("SELECT pk FROM cmsDictionary WHERE [key] = 'MoveA.Child'"));
        }

        [Fact]
        public void Delete_removes_the_selected_items_with_their_children_and_translations()
        {
            var a = seed.DictionaryItem("DelA", 0, DictionarySearchTests.T(1, "Deleted"));
            var child = seed.DictionaryItem("DelA.Child", a, DictionarySearchTests.T(1, "Deleted child"));
            seed.DictionaryItem("DelA.Child.Sub", child, DictionarySearchTests.T(1, "Deleted grandchild"));
            var b = seed.DictionaryItem("DelB");
            seed.DictionaryItem("DelKeep", 0, DictionarySearchTests.T(1, "Kept"));

            // Delete needs no options beyond the id and the selection that RunDialog adds.
            var status = RunDialog("BulkManagerDictionaryDeleteActionsDialogApi", new JObject(), a, b);

            Assert.True((bool)status["finished"]);
            // The selected items, their child and the grandchild are gone together with their
            // translations. Only DelKeep and its text Kept remain.
            Assert.Equal(new[] { "DelKeep" }, site.Database.Fetch<string>("SELECT [key] FROM cmsDictionary WHERE [key] LIKE 'Del%'"));
            Assert.Equal(new[] { "Kept" }, site.Database.Fetch<string>("SELECT value FROM cmsLanguageText WHERE value IN ('Deleted', 'Deleted child', 'Deleted grandchild', 'Kept')"));
        }

        [Fact]
        public void Move_without_a_location_moves_nothing()
        {
            var item = seed.DictionaryItem("MoveNowhere");

            // An empty location object carries no id to move to.
            RunDialog("BulkManagerDictionaryMoveActionsDialogApi", new JObject { ["location"] = new JObject() }, item);

            Assert.Null(site.Database.ExecuteScalar<string>("SELECT parent FROM cmsDictionary WHERE pk = @0", item));
        }

        [Fact]
        public void Delete_of_a_parent_and_its_child_goes_on_to_the_next_item()
        {
            var parent = seed.DictionaryItem("DropParent");
            var child = seed.DictionaryItem("DropParent.Child", parent);
            var next = seed.DictionaryItem("DropNext");

            // child is removed together with parent before its own turn comes. The run must still
            // go on and delete DropNext.
            RunDialog("BulkManagerDictionaryDeleteActionsDialogApi", new JObject(), parent, child, next);

            Assert.Empty(site.Database.Fetch<string>("SELECT [key] FROM cmsDictionary WHERE [key] LIKE 'DropParent%' OR [key] = 'DropNext'"));
        }

        private JToken RunDialog(string controller, JObject options, params int[] selected)
        {
            var path = "bulkmanager/" + controller + "/";
            // Initialize receives the selected ids as strings. It answers with an id for this run
            // and echoes the selection back.
            var model = site.Post(path + "Initialize", selected.Select(i => i.ToString()).ToList());
            Assert.Equal(selected.Select(i => i.ToString()), model["selectedItems"].Select(i => (string)i));
            // Execute needs the run id and the selection from Initialize, on top of the dialog's
            // own options.
            options["id"] = model["id"];
            options["selectedItems"] = model["selectedItems"];

            site.Post(path + "Execute", options);
            // The status of the same run is read right after Execute returns.
            return site.Post(path + "GetStatus", new JObject { ["id"] = model["id"] });
        }

        private List<string> Picked(int id)
        {
            var provider = new BulkManagerDictionaryProvider();
            // The picker filter with includeSelf true lists the item with its children, in
            // ascending key order.
            var filters = new List<BulkmanagerFilterItemVm>
            {
                new BulkmanagerFilterItemVm { Alias = "pickerPredValues", Operators = new DropDownSelectorModel { SelectedItem = "Equals" }, Value = "{\"id\":" + id + ",\"includeSelf\":true}" }
            }.ToFilterItems();
            return DictionarySearchTests.Keys(provider.Search(filters, provider.GetColumns(), null, OrderByDirection.Asc));
        }
    }
}
