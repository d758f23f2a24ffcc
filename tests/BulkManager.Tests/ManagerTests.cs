/*
 * Opens the content manager through its tree, Initialize, AddFilterRow and UpdateFilterRow routes
 * on a shared ContentSite and checks the JSON they return. The last test calls EnsureFilter on the
 * provider directly instead. Each test that posts a filter first takes a fresh one from Initialize
 * and edits it, so the tests do not depend on each other's order. The ids that the assertions
 * compare with, such as ArticleType and News, come from the ContentData returned by Seed.Content.
 */
using System.Linq;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkManagerProviders;
using BulkManager.Providers.Extensions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>A site with documents, document types, templates and users.</summary>
    public class ContentSite : Site
    {
        public ContentSite()
        {
            // Content holds the ids of the seeded items that the tests compare against.
            Content = new Seed(Database).Content();
        }

        public ContentData Content { get; }
    }

    /// <summary>Opening a manager: the tree, its page, its filter rows.</summary>
    public class ManagerTests : IClassFixture<ContentSite>
    {
        private const string Api = "bulkmanager/BulkManagerApi/";
        private readonly ContentSite site;

        public ManagerTests(ContentSite site)
        {
            this.site = site;
        }

        [Fact]
        public void The_tree_lists_the_managers_supported_in_trial()
        {
            var nodes = site.Get("bulkmanager/BulkManagerTreeApi/GetNodes?id=-1");

            // In trial the root lists exactly one node, the content manager; its id is the prefix
            // bulkmanagerprovider- plus the provider id, and it has no children.
            var node = Assert.Single(nodes);
            Assert.Equal("bulkmanagerprovider-BulkManagerContentProvider", (string)node["id"]);
            Assert.Equal("Documents", (string)node["name"]);
            Assert.Equal("App_Plugins/BulkManager/Views/manage.html?id=BulkManagerContentProvider", (string)node["routePath"]);
            Assert.Empty(site.Get("bulkmanager/BulkManagerTreeApi/GetNodes?id=bulkmanagerprovider-BulkManagerContentProvider"));
        }

        [Fact]
        public void Initialize_opens_the_content_manager()
        {
            var page = site.Get(Api + "Initialize?id=BulkManagerContentProvider");

            Assert.Empty(page["validationMessages"]);
            Assert.Equal("Bulk Manager", (string)page["pageName"]);
            // The path runs from the tree root -1 through the section to the manager's node.
            Assert.Equal(new[] { "-1", "bulkmanager", "bulkmanagerprovider-BulkManagerContentProvider" }, page["path"].Values<string>());
            var headline = page["columns"].Single(c => (string)c["alias"] == "headline");
            Assert.Equal("Headline", (string)headline["name"]);
            // dbType follows the property's storage: the text headline is dataNvarchar, while
            // featured is dataInt.
            Assert.Equal("dataNvarchar", (string)headline["dbType"]);
            Assert.Equal("dataInt", (string)page["columns"].Single(c => (string)c["alias"] == "featured")["dbType"]);
            var rows = page["Filter"]["items"];
            // The default rows are a name text search and a content picker, in that order.
            Assert.Equal(new[] { "stringPredicate", "BulkManagerContentPicker" }, rows.Select(r => (string)r["alias"]));
            Assert.Equal("Contains", (string)rows[0]["operators"]["selectedItem"]);
            Assert.Equal("contains", (string)rows[0]["operators"]["items"][0]["value"]);
            // The text row's value is a JSON string whose text is null, that is, an empty search.
            Assert.Null((string)JObject.Parse((string)rows[0]["value"])["text"]);
            // Eleven filters are offered for new rows.
            Assert.Equal(11, page["Filter"]["options"].Count());
            var actions = page["bulkActions"];
            Assert.Contains(actions, a => (string)a["providerId"] == "Content.Publish" && (string)a["nameKey"] == "bulkManagerActionPublish_name");
            // Every bulk action names the manager it belongs to.
            Assert.All(actions, a => Assert.Equal("BulkManagerContentProvider", (string)a["bulkManagerProviderId"]));
        }

        /// <summary>
        /// The media manager, hidden in trial, gets the same answer as an unknown name; an id with
        /// __ and a GUID refers to a saved search of the content manager, and none has been saved.
        /// </summary>
        [Theory]
        [InlineData("NoSuchManager", "This manager does not exist or is not available")]
        [InlineData("BulkManagerMediaProvider", "This manager does not exist or is not available")]
        [InlineData("BulkManagerContentProvider__6C4B2FC1-5E4F-4C3B-9B36-4A2F6E1D0A11", "This saved search does not exist")]
        public void Initialize_answers_an_unknown_manager_or_saved_search_with_a_message(string id, string message)
        {
            var page = site.Get(Api + "Initialize?id=" + id);

            Assert.Equal(new[] { message }, page["validationMessages"].Values<string>());
        }

        [Fact]
        public void AddFilterRow_adds_an_empty_row()
        {
            var filter = site.Get(Api + "Initialize?id=BulkManagerContentProvider")["Filter"];

            var result = site.Post(Api + "AddFilterRow", filter);

            // The new row is appended last, with no alias until a filter is picked; the options
            // stay at eleven.
            Assert.Equal(new[] { "stringPredicate", "BulkManagerContentPicker", null }, result["items"].Select(r => (string)r["alias"]));
            Assert.Equal(11, result["options"].Count());
        }

        [Fact]
        public void UpdateFilterRow_switches_a_row_to_the_document_types()
        {
            var filter = site.Get(Api + "Initialize?id=BulkManagerContentProvider")["Filter"];
            // Setting alias and shouldUpdate asks UpdateFilterRow to rebuild row 1 for the
            // document type filter.
            filter["items"][1]["alias"] = "DocumentType";
            filter["items"][1]["shouldUpdate"] = true;

            var row = site.Post(Api + "UpdateFilterRow", filter)["items"][1];

            // After the rebuild, shouldUpdate is cleared and the row becomes a group choice with
            // Equals and NotEquals, Equals preselected.
            Assert.False((bool)row["shouldUpdate"]);
            Assert.Equal("group", (string)row["type"]);
            Assert.Equal(new[] { "Equals", "NotEquals" }, row["operators"]["items"].Select(o => (string)o["name"]));
            Assert.Equal("Equals", (string)row["operators"]["selectedItem"]);
            var types = JObject.Parse((string)row["value"])["listItems"];
            // The items' value holds the type names and their name holds the type ids as strings,
            // e.g. the first item carries the id of ArticleType.
            Assert.Equal(new[] { "Article", "Home Page" }, types.Select(t => (string)t["value"]));
            Assert.Equal(site.Content.ArticleType.ToString(), (string)types[0]["name"]);
        }

        [Fact]
        public void EnsureFilter_keeps_the_rows_present()
        {
            // The row uses an alias that is not among the default rows.
            var filter = new BulkManagerFilter("BulkManagerContentProvider");
            filter.FilterItems.Add(new BulkmanagerFilterItemVm { Alias = "level", Value = "{\"numberSearch\":2}" });

            filter = new BulkManagerContentProvider().EnsureFilter(filter);

            // EnsureFilter keeps the single existing row without adding the defaults, and it fills
            // all eleven options.
            Assert.Equal("level", Assert.Single(filter.FilterItems).Alias);
            Assert.Equal(11, filter.FilterOptions.Count);
        }
    }
}
