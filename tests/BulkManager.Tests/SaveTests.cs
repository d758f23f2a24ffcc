/*
 * Tests saved searches on the ContentSite database. Page builds a BulkManagerModel the way
 * Initialize opens it, and most tests store it directly with
 * StateHelper.PersistState(model.ToStateModel()). They then read it back through GetStateItems,
 * reopen it with the controller's Initialize using the id "provider__guid", or remove it through
 * the tree's DeleteTreeNode. Count returns the number of BulkManagerState rows, and each test
 * compares it with its own earlier count, because the fixture's database is shared. The last
 * theory sends the model to the controller's Save and checks that the table does not grow.
 */
using System;
using System.Linq;
using System.Net;
using BulkManager.Core.Helpers;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Model.Filter;
using Bulkmanager.Extensions;
using Bulkmanager.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>
    /// Saved searches: stored behind the licence check (StateHelper and the model extensions the Save action calls), listed
    /// for the tree, reopened by Initialize and deleted by the tree's DeleteTreeNode; through the controller the trial stores nothing.
    /// </summary>
    public class SaveTests : IClassFixture<ContentSite>
    {
        private const string Api = "bulkmanager/BulkManagerApi/";
        private const string Provider = "BulkManagerContentProvider";
        private readonly ContentSite site;

        public SaveTests(ContentSite site)
        {
            this.site = site;
        }

        [Fact]
        public void A_saved_search_is_listed_and_reopens_as_it_was_saved()
        {
            var before = Count();
            var model = Page("Team pages", "NotEquals:stringPredicate:{\"text\":\"Old team\"}", "GreaterOrEqual:level:{\"numberSearch\":2}");

            StateHelper.PersistState(model.ToStateModel());

            Assert.Equal(before + 1, Count());
            // User 0 lists the searches that are not limited to one user.
            var saved = Assert.Single(StateHelper.GetStateItems(Provider, 0), s => s.Id == model.Id);
            Assert.Equal("Team pages", saved.Name);
            Assert.True(saved.BindDataOnLoad);
            // The State column holds "length:base64". Base64 never contains ':', so the split
            // gives exactly these two parts.
            var stored = site.Database.ExecuteScalar<string>("SELECT State FROM BulkManagerState WHERE Id = @0", model.Id).Split(':');
            var bytes = Convert.FromBase64String(stored[1]);
            // The length prefix must equal the byte count that the base64 part decodes to.
            Assert.Equal(bytes.Length, int.Parse(stored[0]));
            Assert.Equal(11, bytes.Last()); // the formatter's end record: nothing stored after it

            // The provider alias and the saved id are joined with "__" to reopen the saved search.
            var page = site.Get(Api + "Initialize?id=" + Provider + "__" + model.Id);

            Assert.Empty(page["validationMessages"]);
            Assert.Equal("Team pages", (string)page["SaveAs"]);
            Assert.True((bool)page["ShowDataDirectly"]);
            // The last path entry is the tree node id for the saved search, the same form that
            // DeleteTreeNode takes below.
            Assert.Equal("bulkmanagersaveditem-" + model.Id, page["path"].Values<string>().Last());
            // Both sides are sorted, so only the set of selected aliases is compared, not its
            // order.
            Assert.Equal(new[] { "headline", "featured", "UniqueId" }.OrderBy(a => a), page["columns"].Where(c => (bool)c["selected"]).Select(c => (string)c["alias"]).OrderBy(a => a));
            var rows = page["Filter"]["items"];
            Assert.Equal(new[] { "stringPredicate", "level" }, rows.Select(r => (string)r["alias"]));
            Assert.Equal(new[] { "NotEquals", "GreaterOrEqual" }, rows.Select(r => (string)r["operators"]["selectedItem"]));
            // The row values come back as exactly the JSON strings that were stored.
            Assert.Equal(new[] { "{\"text\":\"Old team\"}", "{\"numberSearch\":2}" }, rows.Select(r => (string)r["value"]));
        }

        [Fact]
        public void Saving_again_under_a_new_name_updates_the_row()
        {
            var model = Page("First name", "Contains:stringPredicate:{\"text\":\"team\"}");
            StateHelper.PersistState(model.ToStateModel());
            var before = Count();
            model.SaveAs = "Second name";
            model.ShowDataDirectly = false;

            // Saving again keeps the same model.Id, so the row is updated: the count stays the
            // same, and the name and BindDataOnLoad follow SaveAs and ShowDataDirectly.
            StateHelper.PersistState(model.ToStateModel());

            Assert.Equal(before, Count());
            var saved = Assert.Single(StateHelper.GetStateItems(Provider, 0), s => s.Id == model.Id);
            Assert.Equal("Second name", saved.Name);
            Assert.False(saved.BindDataOnLoad);
        }

        [Fact]
        public void A_search_saved_only_for_me_is_listed_for_its_user_alone_and_reopens_ticked()
        {
            var mine = Page("Mine", "Contains:stringPredicate:{\"text\":\"team\"}");
            mine.ThisUser = true;
            var shared = Page("Shared", "Contains:stringPredicate:{\"text\":\"team\"}");
            foreach (var state in new[] { mine.ToStateModel(), shared.ToStateModel() })
            {
                state.UserId = 5; // saved by the second user
                StateHelper.PersistState(state);
            }

            // mine has ThisUser set, so only user 5 lists it, while shared is listed for both
            // users.
            Assert.Contains(StateHelper.GetStateItems(Provider, 5), s => s.Id == mine.Id);
            Assert.DoesNotContain(StateHelper.GetStateItems(Provider, 0), s => s.Id == mine.Id);
            Assert.Contains(StateHelper.GetStateItems(Provider, 5), s => s.Id == shared.Id);
            Assert.Contains(StateHelper.GetStateItems(Provider, 0), s => s.Id == shared.Id);
            Assert.True((bool)site.Get(Api + "Initialize?id=" + Provider + "__" + mine.Id)["ThisUser"]);
        }

        [Fact]
        public void Two_rows_of_one_option_reopen_with_their_own_operators()
        {
            // Both rows use the same option, and each must keep its own operator when reopened
            // rather than being merged by alias.
            var model = Page("Two texts", "Contains:stringPredicate:{\"text\":\"team\"}", "NotEquals:stringPredicate:{\"text\":\"Old team\"}");
            StateHelper.PersistState(model.ToStateModel());

            var rows = site.Get(Api + "Initialize?id=" + Provider + "__" + model.Id)["Filter"]["items"];

            Assert.Equal(new[] { "Contains", "NotEquals" }, rows.Select(r => (string)r["operators"]["selectedItem"]));
        }

        [Fact]
        public void DeleteTreeNode_removes_the_saved_search_and_reopening_it_answers_a_message()
        {
            var model = Page("To delete", "Contains:stringPredicate:{\"text\":\"team\"}");
            StateHelper.PersistState(model.ToStateModel());
            var before = Count();

            // DeleteTreeNode is expected to answer 204 No Content.
            site.Get("bulkmanager/BulkManagerTreeApi/DeleteTreeNode?id=bulkmanagersaveditem-" + model.Id, HttpStatusCode.NoContent);

            Assert.Equal(before - 1, Count());
            Assert.DoesNotContain(StateHelper.GetStateItems(Provider, 0), s => s.Id == model.Id);
            var page = site.Get(Api + "Initialize?id=" + Provider + "__" + model.Id);
            Assert.Equal(new[] { "This saved search does not exist" }, page["validationMessages"].Values<string>());
        }

        [Theory]
        [InlineData("", "Enter a name for the search")]
        [InlineData("Trial search", null)]
        public void Save_through_the_controller_stores_nothing_in_trial(string name, string message)
        {
            var before = Count();
            var page = site.Get(Api + "Initialize?id=" + Provider);
            page["SaveAs"] = name;

            var result = site.Post(Api + "Save", page);

            Assert.Equal(message == null ? new string[0] : new[] { message }, result["validationMessages"].Values<string>());
            Assert.Equal(before, Count());
        }

        /// <summary>
        /// The page as Initialize opens it and the Save action receives it: named, shown directly, three columns selected and the
        /// given rows ("operator:alias:value").
        /// </summary>
        private BulkManagerModel Page(string name, params string[] rows)
        {
            // Cast to JObject so the bulkActions property can be removed before binding.
            var page = (JObject)site.Get(Api + "Initialize?id=" + Provider);
            page.Remove("bulkActions"); // abstract: Web API's binding skips them
            var model = page.ToObject<BulkManagerModel>();
            model.Columns.ForEach(c => c.Selected = c.Alias == "headline" || c.Alias == "featured" || c.Alias == "UniqueId");
            // Splits into at most three parts, so colons inside the JSON value stay intact. For
            // example, "NotEquals:stringPredicate:{\"text\":\"Old team\"}" gives the operator, the
            // alias and {"text":"Old team"}.
            model.Filter.FilterItems = rows.Select(r => r.Split(new[] { ':' }, 3)).Select(r =>
            {
                var option = model.Filter.FilterOptions.Single(o => o.ProviderAlias == r[1]);
                // Copies the option's drop-down items, so the saved operator has its full list.
                var operators = new DropDownSelectorModel { DropDownItems = option.Operators.DropDownItems, SelectedItem = r[0] };
                return new BulkmanagerFilterItemVm { Alias = r[1], Name = option.Name, Type = option.Type, Operators = operators, Value = r[2] };
            }).ToList();
            model.SaveAs = name;
            model.ShowDataDirectly = true;
            // A new Guid makes each call a separate saved search, which PersistState then inserts.
            model.Id = Guid.NewGuid();
            return model;
        }

        private int Count()
        {
            return site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM BulkManagerState");
        }
    }
}
