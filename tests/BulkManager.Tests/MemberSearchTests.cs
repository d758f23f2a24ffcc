/*
 * MemberSite seeds one database with four members, and MemberSearchTests calls
 * BulkManagerMemberProvider.Search on it directly. Columns come from GetColumns and are selected
 * per test. Filters are built from the provider's own filter options: Row merges a short JSON
 * string into an option's default value, and Filter turns the rows into BulkManagerFilterItem
 * values through ToFilterItems. Results are compared by login name, so each assertion checks both
 * which members match and their order. MemberSite records every seeded id under a short key in
 * Ids, which tests and '$name' values use to reach those ids.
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
using BulkManager.Providers.BulkManagerProviders;
using BulkManager.Providers.Extensions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>Four members of two types in two groups: approved and not, one locked out, two created by an editor.</summary>
    public class MemberSite : Site
    {
        public MemberSite()
        {
            var seed = new Seed(Database);
            var textbox = seed.DataType("Umbraco.Textbox", "Nvarchar");
            Ids["editor"] = seed.User("Editor", "editor");
            // Both member types have the same city property, so a single city column and sort
            // cover all four members.
            Ids["Standard"] = seed.MemberType("standardMember", "Standard", Tuple.Create("city", "City", textbox));
            Ids["Premium"] = seed.MemberType("premiumMember", "Premium", Tuple.Create("city", "City", textbox));
            Ids["Readers"] = seed.MemberGroup("Readers");
            Ids["Writers"] = seed.MemberGroup("Writers");
            // Group membership: Readers has anna and bert, Writers has bert and carl, and dora is
            // in no group. Creation order runs anna, bert, carl, dora. Only bert is unapproved,
            // only carl is locked out, and only carl and dora carry the editor's user id.
            Ids["anna"] = seed.Member(Ids["Standard"], "Anna Smith", "anna", createDate: new DateTime(2026, 1, 5), values: City("Oslo"), groups: new[] { Ids["Readers"] });
            Ids["bert"] = seed.Member(Ids["Standard"], "Bert Jones", "bert", approved: false, createDate: new DateTime(2026, 2, 10), values: City("Bergen"), groups: new[] { Ids["Readers"], Ids["Writers"] });
            Ids["carl"] = seed.Member(Ids["Premium"], "Carl Berg", "carl", lockedOut: true, userId: Ids["editor"], createDate: new DateTime(2026, 3, 15), values: City("Drammen"), groups: new[] { Ids["Writers"] });
            Ids["dora"] = seed.Member(Ids["Premium"], "Dora Hill", "dora", userId: Ids["editor"], createDate: new DateTime(2026, 3, 20), values: City("Tromso"));
        }

        /// <summary>
        /// Maps keys such as "anna", "editor" or "Writers" to the seeded ids.
        /// </summary>
        public Dictionary<string, int> Ids { get; } = new Dictionary<string, int>();

        private static Dictionary<string, object> City(string city)
        {
            return new Dictionary<string, object> { { "city", city } };
        }
    }

    /// <summary>The member manager is hidden in trial: its search runs behind the licence check, on the provider.</summary>
    public class MemberSearchTests : IClassFixture<MemberSite>
    {
        private readonly MemberSite site;
        private readonly BulkManagerMemberProvider provider = new BulkManagerMemberProvider();

        public MemberSearchTests(MemberSite site)
        {
            this.site = site;
        }

        [Fact]
        public void Search_without_filter_returns_every_member_with_login_email_and_type()
        {
            // Selects every column so the check below can confirm that each selected alias appears
            // in the result table.
            var columns = provider.GetColumns();
            columns.ForEach(c => c.Selected = true);

            var result = provider.Search(new List<BulkManagerFilterItem>(), columns, "umbracoMemberUsername", OrderByDirection.Asc);

            Assert.All(columns, c => Assert.True(result.Columns.Contains(c.Alias), c.Alias));
            Assert.Equal(new[] { "anna", "bert", "carl", "dora" }, result.Rows.Cast<DataRow>().Select(r => (string)r["umbracoMemberUsername"]));
            // The sort is by login ascending, so row 2 is the third login, carl.
            var carl = result.Rows[2];
            Assert.Equal("carl@example.org", carl["umbracoMemberFriendlyEmail"]);
            Assert.Equal("premiumMember", carl["umbracoMemberMemberTypeAlias"]);
            Assert.Equal("Drammen", carl["city"]);
            // Converting to Int64 lets the check pass whatever integer type the column comes back
            // as.
            Assert.Equal(1L, Convert.ToInt64(carl["umbracoMemberLockedOut"]));
        }

        [Fact]
        public void Member_columns_render_through_their_field_providers()
        {
            var columns = provider.GetColumns();
            // Only the four columns that get rendered are selected.
            columns.ForEach(c => c.Selected = c.Alias == "umbracoMemberFriendlyName" || c.Alias == "umbracoMemberFriendlyEmail" || c.Alias == "umbracoMemberCreator" || c.Alias == "umbracoMemberKey");
            var anna = site.Ids["anna"];

            // The id filter keeps only anna, with '$anna' swapped for her id inside Row. The rows
            // then go through CopyToDataTable with the columns, and the assertions read the values
            // it produces.
            var row = provider.Search(Filter(Row("id", "Equals", "{numberSearch:'$anna'}")), columns, null, OrderByDirection.Asc)
                .Rows.Cast<DataRow>().CopyToDataTable(columns).Rows[0];

            // The name column holds JSON with an edit url built from the member id and the name as
            // caption.
            var title = JObject.Parse((string)row["umbracoMemberFriendlyName"]);
            Assert.Equal("/umbraco/#/member/member/edit/" + anna, (string)title["url"]);
            Assert.Equal("Anna Smith", (string)title["caption"]);
            Assert.Equal("<a href='mailto:anna@example.org'>anna@example.org</a>", row["umbracoMemberFriendlyEmail"]);
            // anna was seeded without a userId, and her creator column reads Administrator.
            Assert.Equal("Administrator", row["umbracoMemberCreator"]);
            // The expected key is the node's uniqueID GUID in lower case with its dashes removed,
            // matching the udi form in the rendered JSON.
            var key = site.Database.ExecuteScalar<string>("SELECT uniqueID FROM umbracoNode WHERE id = @0", anna).ToLowerInvariant().Replace("-", string.Empty);
            Assert.Equal("umb://member/" + key, (string)JObject.Parse((string)row["umbracoMemberKey"])["udi"]);
        }

        /// <summary>
        /// Names in descending order give dora, carl, bert, anna. Cities in ascending order run
        /// Bergen, Drammen, Oslo, Tromso, which gives bert, carl, anna, dora.
        /// </summary>
        [Theory]
        [InlineData("umbracoMemberFriendlyName", OrderByDirection.Desc, "dora,carl,bert,anna")]
        [InlineData("city", OrderByDirection.Asc, "bert,carl,anna,dora")]
        public void Search_sorts_on_a_fixed_or_a_property_column(string column, OrderByDirection direction, string expected)
        {
            var columns = provider.GetColumns();
            // Only city is selected, and the first row still sorts on the name column, which is
            // not selected.
            columns.Single(c => c.Alias == "city").Selected = true;

            var result = provider.Search(new List<BulkManagerFilterItem>(), columns, column, direction);

            Assert.Equal(expected, string.Join(",", result.Rows.Cast<DataRow>().Select(r => r["umbracoMemberUsername"])));
        }

        /// <summary>
        /// With searchText false, "berg" matches only carl: bert is excluded even though his city
        /// is Bergen, and "example" matches nobody. With searchText true, "example" matches all
        /// four, so the flag widens the fields searched. A group tick list matches members in any
        /// ticked group. The createDate rows keep only members created after carl's day (EndsWith)
        /// or before bert's day (StartsWith), and the member created on that day is left out in
        /// both cases. The id row relies on ids rising in seeding order.
        /// </summary>
        [Theory]
        [InlineData("stringPredicate", "Contains", "{text:'berg',searchText:false}", "carl")]
        [InlineData("stringPredicate", "Contains", "{text:'example',searchText:false}", "")]
        [InlineData("stringPredicate", "Contains", "{text:'example',searchText:true}", "anna,bert,carl,dora")]
        [InlineData("stringPredicate", "NotEquals", "{text:'anna',searchText:false}", "bert,carl,dora")]
        [InlineData("memberTypeAlias", "Equals", "{tick:'Premium'}", "carl,dora")]
        [InlineData("memberTypeAlias", "NotEquals", "{tick:'Premium'}", "anna,bert")]
        [InlineData("memberGroup", "Equals", "{tick:'Writers'}", "bert,carl")]
        [InlineData("memberGroup", "Equals", "{tick:'Readers,Writers'}", "anna,bert,carl")]
        [InlineData("memberGroup", "NotEquals", "{tick:'Writers'}", "anna,dora")]
        [InlineData("isApproved", "Equals", "{booleanSearch:false}", "bert")]
        [InlineData("isLockedOut", "Equals", "{booleanSearch:true}", "carl")]
        [InlineData("createDate", "EndsWith", "{dateValue:'2026-03-15T10:00:00'}", "dora")]
        [InlineData("createDate", "StartsWith", "{dateValue:'2026-02-10T10:00:00'}", "anna")]
        [InlineData("creatorName", "Equals", "{selectedItem:'$editor'}", "carl,dora")]
        [InlineData("id", "GreaterOrEqual", "{numberSearch:'$carl'}", "carl,dora")]
        public void Each_filter_narrows_the_members(string alias, string condition, string value, string expected)
        {
            // GetColumns is passed unchanged, and the sort is by login.
            var result = provider.Search(Filter(Row(alias, condition, value)), provider.GetColumns(), "umbracoMemberUsername", OrderByDirection.Asc);

            Assert.Equal(expected, string.Join(",", result.Rows.Cast<DataRow>().Select(r => r["umbracoMemberUsername"])));
        }

        [Fact]
        public void Filters_together_narrow_to_what_all_of_them_match()
        {
            // Readers or Writers keeps anna, bert and carl. Not locked out drops carl. Not "anna"
            // drops anna, which leaves only bert, so all three rows must hold at once.
            var filter = Filter(Row("memberGroup", "Equals", "{tick:'Readers,Writers'}"), Row("isLockedOut", "Equals", "{booleanSearch:false}"), Row("stringPredicate", "NotEquals", "{text:'anna',searchText:true}"));

            var result = provider.Search(filter, provider.GetColumns(), "umbracoMemberUsername", OrderByDirection.Asc);

            Assert.Equal(new object[] { "bert" }, result.Rows.Cast<DataRow>().Select(r => r["umbracoMemberUsername"]));
        }

        /// <summary>
        /// A filter row as the manager sends it: the option's default value with the given JSON merged in
        /// ('$name' stands for a seeded id, tick: the names of the check-box items to select).
        /// </summary>
        private BulkmanagerFilterItemVm Row(string alias, string condition, string value)
        {
            // Single throws if the provider has no filter option with this alias, or more than
            // one.
            var option = provider.FilterOptions().ToFilterOptionsVm().Single(o => o.ProviderAlias == alias);
            var json = JObject.Parse(option.DefaultValue);
            foreach (var property in JObject.Parse(value).Properties())
            {
                var text = (string)property.Value;
                // Each list item is set explicitly, to true when its value is in the comma list
                // and to false otherwise, so a selection in the default value never survives.
                if (property.Name == "tick")
                {
                    foreach (var item in json["listItems"])
                    {
                        item["selected"] = text.Split(',').Contains((string)item["value"]);
                    }
                }
                else
                {
                    // A string starting with '$' becomes the seeded id as text, for example
                    // '$carl' becomes carl's id. Any other value goes in as its original token, so
                    // booleans stay JSON booleans.
                    json[property.Name] = text != null && text.StartsWith("$") ? site.Ids[text.Substring(1)].ToString() : property.Value;
                }
            }

            // Only the chosen operator is set; the drop-down items are left empty.
            return new BulkmanagerFilterItemVm { Alias = alias, Type = option.Type, Operators = new DropDownSelectorModel { SelectedItem = condition }, Value = json.ToString() };
        }

        private static List<BulkManagerFilterItem> Filter(params BulkmanagerFilterItemVm[] rows)
        {
            // Turns the view-model rows into the filter items that Search takes.
            return rows.ToList().ToFilterItems();
        }
    }
}
