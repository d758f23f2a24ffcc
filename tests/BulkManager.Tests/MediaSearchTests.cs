/*
 * Tests media search by calling BulkManagerMediaProvider directly instead of through routes.
 * MediaSite seeds the library once and keeps a map from names to ids. Its Search builds at most
 * one filter row, resolves {name} tokens to ids and returns the rows sorted by Text with
 * umbracoFile selected. One test checks the default filter options, the columns and the rendering
 * of a page, and a theory checks that each filter narrows the media to the expected names.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BulkManager.Core.Extensions;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkManagerProviders;
using BulkManager.Providers.Extensions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>A site with the media library of <see cref="Seed.MediaLibrary"/>.</summary>
    public class MediaSite : Site
    {
        public MediaSite()
        {
            // MediaLibrary seeds the items and returns their ids by name, used by the {name}
            // tokens.
            Ids = new Seed(Database).MediaLibrary();
        }

        public Dictionary<string, int> Ids { get; }

        /// <summary>
        /// The media found by one filter row (none when alias is null), sorted by name, with the file column selected;
        /// {name} in the value stands for the id of that seeded item.
        /// </summary>
        public List<DataRow> Search(string alias, string selectedOperator = null, string value = null)
        {
            var filters = new List<BulkmanagerFilterItemVm>();
            if (alias != null)
            {
                // Each {name} token becomes that item's id and single quotes become double quotes,
                // e.g. {'id':{Photos}} gives {"id":<Photos id>}; the token pattern allows dots, so
                // {cat.png} works, and an unknown name throws.
                value = Regex.Replace(value, @"\{([\w.]+)\}", m => Ids[m.Groups[1].Value].ToString()).Replace('\'', '"');
                // The operator is passed by its name as the selected item.
                filters.Add(new BulkmanagerFilterItemVm { Alias = alias, Operators = new DropDownSelectorModel { SelectedItem = selectedOperator }, Value = value });
            }

            var provider = new BulkManagerMediaProvider();
            var columns = provider.GetColumns();
            // umbracoFile is not selected by default; selecting it adds the file column to the
            // rows.
            columns.Single(c => c.Alias == "umbracoFile").Selected = true;
            return provider.Search(filters.ToFilterItems(), columns, "Text", OrderByDirection.Asc).Rows.Cast<DataRow>().ToList();
        }
    }

    /// <summary>The media manager is hidden in trial: its search runs behind the licence check, on the provider.</summary>
    public class MediaSearchTests : IClassFixture<MediaSite>
    {
        private readonly MediaSite site;

        public MediaSearchTests(MediaSite site)
        {
            this.site = site;
        }

        [Fact]
        public void Search_without_filters_lists_the_media_not_trashed_sorted_paged_and_rendered()
        {
            var provider = new BulkManagerMediaProvider();
            var columns = provider.GetColumns();
            var options = provider.FilterOptions();
            // The eight media filters, in this order.
            Assert.Equal(new[] { "stringPredicate", "id", "pickerPredValues", "mediaType", "OnlyRecycleBin", "createDate", "creatorName", "level" }, options.Select(o => o.ProviderAlias));
            // The mediaType filter's default value lists the two types, with their names in value.
            Assert.Equal(new[] { "Folder", "Image" }, ((JObject.FromObject(options.Single(o => o.ProviderAlias == "mediaType").DefaultValue))["listItems"]).Select(i => (string)i["value"]));
            var file = columns.Single(c => c.Alias == "umbracoFile");
            // umbracoFile is a dynamic (property) column stored as nvarchar.
            Assert.True(file.DynamicType);
            Assert.Equal("dataNvarchar", file.DBType);
            file.Selected = true;
            columns.Single(c => c.Alias == "nodeUser").Selected = true;

            // With no filters, items in the recycle bin are left out, so old.jpg is missing.
            var rows = provider.Search(new List<BulkManagerFilterItem>(), columns, "CreateDate", OrderByDirection.Desc).Rows.Cast<DataRow>().ToList();

            // The full set is compared after a case-insensitive sort, since the search order here
            // is newest first.
            Assert.Equal(new[] { "beach.jpg", "cat.png", "Documents", "Holiday", "Photos" }, rows.Select(r => (string)r["Text"]).OrderBy(n => n.ToLowerInvariant()));
            // The two images are the newest, so they come first in descending CreateDate order.
            Assert.Equal(new[] { "beach.jpg", "cat.png" }, rows.Take(2).Select(r => (string)r["Text"]));
            // CopyToDataTable renders one page, here only the second row, cat.png: Text becomes
            // JSON with a caption, umbracoFile becomes JSON with url and type, and nodeUser
            // becomes the creator's name.
            var page = rows.Skip(1).Take(1).CopyToDataTable(columns).Rows.Cast<DataRow>().Single();
            Assert.Equal(site.Ids["cat.png"], System.Convert.ToInt32(page["Id"]));
            Assert.Equal("cat.png", (string)JObject.Parse((string)page["Text"])["caption"]);
            var upload = JObject.Parse((string)page["umbracoFile"]);
            Assert.Equal("/media/2/cat.png", (string)upload["url"]);
            Assert.Equal("image", (string)upload["type"]);
            Assert.Equal("Administrator", page["nodeUser"]);
        }

        /// <summary>
        /// Each case gives the filter alias, the operator, the value with {name} tokens, and the
        /// expected names in Text order. searchText widens the text match, includeSelf adds the
        /// picked folder, includeGrandChildren adds one more level, and for mediaType the ticked
        /// items are the ones that count.
        /// </summary>
        [Theory]
        [InlineData("stringPredicate", "Contains", "{'text':'o'}", "Documents,Holiday,Photos")]
        [InlineData("stringPredicate", "Contains", "{'text':'edit','searchText':true}", "beach.jpg,Documents")]
        [InlineData("pickerPredValues", "Equals", "{'id':{Photos}}", "cat.png,Holiday")]
        [InlineData("pickerPredValues", "Equals", "{'id':{Photos},'includeSelf':true}", "cat.png,Holiday,Photos")]
        [InlineData("pickerPredValues", "Equals", "{'id':{Photos},'includeGrandChildren':true}", "beach.jpg,cat.png,Holiday")]
        [InlineData("mediaType", "Equals", "{'listItems':[{'name':'{Folder}','selected':true},{'name':'{Image}'}]}", "Documents,Holiday,Photos")]
        [InlineData("mediaType", "NotEquals", "{'listItems':[{'name':'{Folder}','selected':true},{'name':'-1','selected':true}]}", "beach.jpg,cat.png")]
        [InlineData("creatorName", "Equals", "{'selectedItem':'{Editor}'}", "beach.jpg,Documents")]
        [InlineData("createDate", "EndsWith", "{'dateValue':'2026-02-01T00:00:00'}", "beach.jpg")]
        [InlineData("createDate", "StartsWith", "{'dateValue':'2026-02-01T12:00:00'}", "Documents,Holiday,Photos")]
        [InlineData("OnlyRecycleBin", "Equals", "{'booleanSearch':true}", "old.jpg")]
        [InlineData("OnlyRecycleBin", "Equals", "{'booleanSearch':false}", "beach.jpg,cat.png,Documents,Holiday,Photos")]
        [InlineData("level", "GreaterOrEqual", "{'numberSearch':2}", "beach.jpg,cat.png,Holiday")]
        [InlineData("id", "Equals", "{'numberSearch':{cat.png}}", "cat.png")]
        public void Each_filter_narrows_the_media(string alias, string selectedOperator, string value, string expected)
        {
            // Joining the names with commas makes both the order and the set part of the
            // comparison.
            Assert.Equal(expected, string.Join(",", site.Search(alias, selectedOperator, value).Select(r => r["Text"])));
        }
    }
}
