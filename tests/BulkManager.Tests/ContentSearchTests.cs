/*
 * Tests the content document search of BulkManagerContentProvider against the seeded ContentSite
 * fixture, which every test of the class shares. Most tests build filter rows with Row, turn them
 * into filter items and call the repository singleton's Search directly. Row values pass through
 * Ids first, so #Name placeholders become the fixture's seeded ids. Names joins the NodeName of
 * the returned rows, keeping their order, for comparison. Cell rendering is checked through
 * CopyToDataTable with selected columns, and the trial answer through the HTTP Initialize and
 * Search actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions;
using BulkManager.Core.Repositories.BulkManager;
using BulkManager.Core.Repositories.FieldProviders;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.BulkManagerProviders;
using BulkManager.Providers.Extensions;
using BulkManager.UI.Model.Overview;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>
    /// The document search behind the licence check: the repository's search, then the paging and the cell rendering of the
    /// Search action; through the controller the trial answers no rows.
    /// </summary>
    public class ContentSearchTests : IClassFixture<ContentSite>
    {
        /// <summary>
        /// Id of the content provider, passed both to the repository search and as the id of the
        /// Initialize action.
        /// </summary>
        private const string Provider = "BulkManagerContentProvider";
        /// <summary>
        /// Names of the nine seeded documents outside the recycle bin, in ascending name order. It
        /// is the expected result of filters that exclude nothing, such as an empty text, the 'all'
        /// publish state or OnlyRecycleBin false.
        /// </summary>
        private const string NotInBin = "About us,Home,News,Old team,Our team,Rainy week,Second site,Storm warning,Sunny weekend";
        private readonly ContentSite site;

        public ContentSearchTests(ContentSite site)
        {
            this.site = site;
        }

        [Fact]
        public void Search_pages_sorts_and_renders_the_documents()
        {
            var columns = new BulkManagerContentProvider().GetColumns();
            // headline, featured and UniqueId are marked Selected so that they appear in the
            // rendered table next to the columns asserted below.
            columns.Where(c => c.Alias == "headline" || c.Alias == "featured" || c.Alias == "UniqueId").ToList().ForEach(c => c.Selected = true);
            // the default rows of a new page: an empty text and an empty location
            var rows = new[] { Row("stringPredicate", "Contains", "{'text':null}"), Row("BulkManagerContentPicker", "Equals", "{'id':null}") };
            // Three rows per page, second page. The nine documents sorted by descending name are
            // Sunny weekend, Storm warning, Second site, Rainy week, and so on, so this page holds
            // Rainy week, Our team and Old team.
            var paging = new OverviewPaging { RecordsPerPage = 3, CurrentPage = 2 };

            var result = SingleTon<BulkManagerRepository>.Instance.Search(Provider, rows.ToList().ToFilterItems(), columns, "NodeName", OrderByDirection.Desc);
            // The page count follows from this count: 9 records at 3 per page give 3 pages.
            paging.RecordCount = result.Count();
            // Only the rows of the page are rendered. CopyToDataTable turns each cell into its
            // display form, such as the NodeName JSON with a caption and a url.
            var table = result.Skip(paging.Start).Take(paging.RecordsPerPage).CopyToDataTable(columns);

            Assert.Equal(3, paging.PageCount);
            Assert.Equal(new[] { "NodeId", "UniqueId", "NodeName", "Level", "Path", "CreateDate", "featured", "headline" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // NodeName cells are JSON objects: the caption is the document name and the url points
            // to the edit page of the node.
            var name = JObject.Parse((string)table.Rows[0]["NodeName"]);
            Assert.Equal(new[] { "Rainy week", "Our team", "Old team" }, table.Rows.Cast<DataRow>().Select(r => (string)JObject.Parse((string)r["NodeName"])["caption"]));
            Assert.Equal(string.Format("/umbraco#/content/content/edit/{0}", table.Rows[0]["NodeId"]), (string)name["url"]);
            Assert.Equal("Rain again", table.Rows[0]["headline"]);
            Assert.Equal("No", table.Rows[0]["featured"]);
            Assert.StartsWith("<a href=\"umb://document/", (string)table.Rows[0]["UniqueId"]);
            // A second search, this time ascending, checks that the sort direction is honoured.
            Assert.Equal("About us,Home,News", Names(Search("NodeName", OrderByDirection.Asc).Take(3)));
        }

        [Fact]
        public void A_textarea_column_is_searched_as_text()
        {
            var columns = new BulkManagerContentProvider().GetColumns();
            // intro is a textarea property. Selecting it puts its text into the rendered row.
            columns.Single(c => c.Alias == "intro").Selected = true;

            // #Home becomes the seeded id of Home, so the id filter yields that single document.
            var result = SingleTon<BulkManagerRepository>.Instance.Search(Provider, new[] { Row("id", "Equals", "{'numberSearch':#Home}") }.ToList().ToFilterItems(), columns, "NodeName", OrderByDirection.Asc);

            Assert.Equal("Everything we cook", result.CopyToDataTable(columns).Rows.Cast<DataRow>().Single()["intro"]);
        }

        /// <summary>
        /// Each case runs one filter row alone and expects the matching names in ascending order,
        /// joined with commas. An empty string means that nothing matches.
        /// </summary>
        [Theory]
        [InlineData("stringPredicate", "Contains", "{'text':''}", NotInBin)]
        [InlineData("stringPredicate", "Contains", "{'text':'team'}", "Old team,Our team")]
        [InlineData("stringPredicate", "NotEquals", "{'text':'News'}", "About us,Home,Old team,Our team,Rainy week,Second site,Storm warning,Sunny weekend")]
        [InlineData("stringPredicate", "Contains", "{'text':'week','searchText':true}", "Rainy week,Sunny weekend")]
        [InlineData("DocumentType", "Equals", "{'listItems':[{'name':'#HomeType','selected':true}]}", "About us,Home,Second site")]
        [InlineData("DocumentType", "NotEquals", "{'listItems':[{'name':'#HomeType','selected':true},{'name':'#ArticleType','selected':true}]}", "")]
        [InlineData("publish", "Equals", "{'listItems':[{'name':'published','selected':true}]}", "About us,Home,News,Old team,Our team,Rainy week,Sunny weekend")]
        [InlineData("publish", "Equals", "{'listItems':[{'name':'unpublish','selected':true}]}", "Second site,Storm warning")]
        [InlineData("publish", "Equals", "{'listItems':[{'name':'all','selected':true}]}", NotInBin)]
        [InlineData("BulkManagerContentPicker", "Equals", "{'id':#News}", "Rainy week,Storm warning,Sunny weekend")]
        [InlineData("BulkManagerContentPicker", "Equals", "{'id':#News,'includeSelf':true}", "News,Rainy week,Storm warning,Sunny weekend")]
        [InlineData("BulkManagerContentPicker", "Equals", "{'id':#Home,'includeGrandChildren':true}", "About us,News,Old team,Our team,Rainy week,Storm warning,Sunny weekend")]
        [InlineData("BulkManagerContentPicker", "Equals", "{'id':#About,'includeGrandChildren':true,'includeSelf':true}", "About us,Old team,Our team")]
        [InlineData("level", "Equals", "{'numberSearch':1}", "Home,Second site")]
        [InlineData("level", "GreaterOrEqual", "{'numberSearch':3}", "Old team,Our team,Rainy week,Storm warning,Sunny weekend")]
        [InlineData("level", "LessOrEqual", "{'numberSearch':2}", "About us,Home,News,Second site")]
        [InlineData("id", "Equals", "{'numberSearch':#News}", "News")]
        [InlineData("createDate", "EndsWith", "{'dateValue':'2026-01-05'}", "Rainy week,Second site,Storm warning")]
        [InlineData("createDate", "StartsWith", "{'dateValue':'2026-01-03'}", "Home,News")]
        [InlineData("updateDate", "EndsWith", "{'dateValue':'2026-01-07'}", "Rainy week,Second site")]
        [InlineData("creatorName", "Equals", "{'selectedItem':'#Will'}", "Old team,Our team,Rainy week,Second site,Sunny weekend")]
        [InlineData("creatorName", "NotEquals", "{'selectedItem':'#Will'}", "About us,Home,News,Storm warning")]
        [InlineData("aliasTemplate", "Equals", "{'selectedItem':'#ArticleTemplate'}", "News,Old team,Our team,Rainy week,Storm warning,Sunny weekend")]
        [InlineData("OnlyRecycleBin", "Equals", "{'booleanSearch':true}", "Deleted news")]
        [InlineData("OnlyRecycleBin", "Equals", "{'booleanSearch':false}", NotInBin)]
        public void A_filter_row_narrows_the_documents(string alias, string condition, string value, string names)
        {
            Assert.Equal(names, Names(Search("NodeName", OrderByDirection.Asc, Row(alias, condition, value))));
        }

        [Fact]
        public void Filter_rows_combine_with_and()
        {
            // All three rows must hold together: article documents created on the given day that
            // sit at level 3 or deeper.
            var result = Search("NodeName", OrderByDirection.Asc,
                Row("DocumentType", "Equals", "{'listItems':[{'name':'#ArticleType','selected':true}]}"),
                Row("createDate", "StartsWith", "{'dateValue':'2026-01-05'}"),
                Row("level", "GreaterOrEqual", "{'numberSearch':3}"));

            Assert.Equal("Old team,Our team", Names(result));
        }

        [Theory]
        [InlineData("Umbraco.TrueFalse", 1, "Yes")]
        [InlineData("Umbraco.TextboxMultiple", "<p>Rain\r\nagain</p>", "Rain again")]
        [InlineData("Umbraco.ContentPickerAlias", "#Home,#News", "Home</a>, <a")]
        [InlineData("Umbraco.MultiNodeTreePicker", "<MultiNodePicker type=\"content\"><nodeId>#News</nodeId></MultiNodePicker>", "News</a>")]
        [InlineData("__BulkManager.NodeName", "Home", "\"title\":\"#Home: /\"")]
        public void Cells_are_rendered_by_the_field_provider_of_their_editor(string editor, object value, string expected)
        {
            // A hand-built source with a NodeId key and one untyped cell lets each editor alias be
            // rendered on a value without seeding a property.
            var source = new DataTable();
            source.Columns.Add("NodeId", typeof(int));
            source.Columns.Add("cell", typeof(object));
            // String values go through Ids, so picker values such as #Home,#News become seeded
            // ids. The 1 of the true/false case passes as it is.
            source.Rows.Add(site.Content.Home, value is string ? Ids((string)value) : value);
            var columns = new List<ColumnInfo>
            {
                new ColumnInfo { Alias = "NodeId", IsPrimaryKey = true },
                new ColumnInfo { Alias = "cell", PropertyTypeAlias = editor, Selected = true }
            };

            // The cell column's PropertyTypeAlias chooses the field provider that renders the
            // value.
            var cell = (string)source.Rows.Cast<DataRow>().CopyToDataTable(columns).Rows[0]["cell"];

            // Expected texts may also hold #Name, for example the seeded id inside the title of
            // the node-name cell.
            Assert.Contains(Ids(expected), cell);
        }

        [Theory]
        [InlineData("Home", "Published")]
        [InlineData("Rainy week", "Has pending changes")]
        [InlineData("Storm warning", "Unpublished")]
        public void The_publish_state_cell_tells_the_state_of_the_newest_version(string name, string expected)
        {
            // The document id is looked up by name in umbracoNode rather than taken from the
            // fixture.
            var id = site.Database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE text = @0", name);

            // Parse gets an empty value, so the state can only come from the node id.
            Assert.Equal(expected, FieldProviderFactory.Parse(string.Empty, id, "__BulkManager.PublishState", RenderType.Page));
        }

        [Fact]
        public void The_Search_action_answers_no_rows_in_trial()
        {
            // Initialize returns the search model for the provider, which is posted back unchanged
            // to Search.
            var model = site.Get("bulkmanager/BulkManagerApi/Initialize?id=" + Provider);

            var result = site.Post("bulkmanager/BulkManagerApi/Search", model);

            // The trial answer keeps the shape of a result but carries none: the flag is false,
            // data is null and the record count is zero.
            Assert.False((bool)result["showSearchResult"]);
            Assert.Equal(JTokenType.Null, result["data"].Type);
            Assert.Equal(0, (int)result["paging"]["recordCount"]);
        }

        /// <summary>
        /// Searches over all columns of a new provider and returns the raw rows. NodeName is still
        /// the plain name there, not rendered JSON.
        /// </summary>
        private IEnumerable<DataRow> Search(string orderBy, OrderByDirection direction, params BulkmanagerFilterItemVm[] rows)
        {
            return SingleTon<BulkManagerRepository>.Instance.Search(Provider, rows.ToList().ToFilterItems(), new BulkManagerContentProvider().GetColumns(), orderBy, direction);
        }

        private BulkmanagerFilterItemVm Row(string alias, string condition, string value)
        {
            // The operator travels as the selected item of a drop-down model. The value JSON has
            // its #Name placeholders replaced first.
            return new BulkmanagerFilterItemVm { Alias = alias, Operators = new DropDownSelectorModel { SelectedItem = condition }, Value = Ids(value) };
        }

        /// <summary>Puts the seeded ids in place of #Name.</summary>
        private string Ids(string text)
        {
            // Each #Name is resolved by reflection to the ContentData property of that name. A
            // name with no such property gives a null PropertyInfo, and the GetValue call then
            // throws.
            return Regex.Replace(text, "#(\\w+)", m => typeof(ContentData).GetProperty(m.Groups[1].Value).GetValue(site.Content).ToString());
        }

        private static string Names(IEnumerable<DataRow> rows)
        {
            // Joins NodeName of each row with commas, keeping the search order. No rows give an
            // empty string.
            return string.Join(",", rows.Select(r => (string)r["NodeName"]));
        }
    }
}
