/*
 * Tests the member bulk-action dialogs by calling their controllers over HTTP against the shared
 * Site database, then reads the outcome back through the member provider's search or with direct
 * SQL. The constructor looks up the member type and creates it, along with the two groups, only
 * when it is missing, so every test instance after the first reuses them. Each test seeds its own
 * members, and Member adds a random suffix to each name so logins never collide in the shared
 * database. Run drives one dialog through Initialize, an optional edit of the returned model,
 * Execute and GetStatus. Each step posts the model that the previous step returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkManagerProviders;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>The member dialogs have no licence check: they run through their controllers; a member search shows the result.</summary>
    public class MemberActionTests : IClassFixture<Site>
    {
        private readonly Site site;
        private readonly Seed seed;
        private readonly int memberType;

        public MemberActionTests(Site site)
        {
            this.site = site;
            seed = new Seed(site.Database);
            // The code reads a result of 0 as "no member type yet". Only in that case are the type
            // and both groups created.
            memberType = site.Database.ExecuteScalar<int>("SELECT nodeId FROM cmsContentType WHERE alias = 'member'");
            if (memberType == 0)
            {
                memberType = seed.MemberType("member", "Member");
                seed.MemberGroup("Readers");
                seed.MemberGroup("Writers");
            }
        }

        /// <summary>
        /// Each row gives the flags a member starts with and the flags it should end with, as
        /// approved then locked out. For example, the Lock row starts approved and unlocked and
        /// should end approved and locked, so only the second flag changes.
        /// </summary>
        [Theory]
        [InlineData("BulkManagerMemberApproveActionsDialogApi", false, false, true, false)]
        [InlineData("BulkManagerMemberUnApproveActionsDialogApi", true, true, false, true)]
        [InlineData("BulkManagerMemberLockActionsDialogApi", true, false, true, true)]
        [InlineData("BulkManagerMemberUnLockActionsDialogApi", false, true, false, false)]
        public void Flag_actions_change_that_flag_of_the_selected_members_only(string controller, bool approved, bool lockedOut, bool approvedAfter, bool lockedOutAfter)
        {
            // Two selected members and one unselected member share the same starting flags. Only
            // the unselected member is expected to keep them, which shows the action touches
            // nothing outside the selection.
            var selected = new[] { Member("one", approved, lockedOut), Member("two", approved, lockedOut) };
            var other = Member("other", approved, lockedOut);

            var status = Run(controller, selected);

            // GetStatus must already report the run as finished, because the assertions below read
            // the database straight away.
            Assert.True((bool)status["finished"]);
            var members = Search();
            Assert.All(selected, id => Assert.Equal(new[] { approvedAfter ? 1 : 0, lockedOutAfter ? 1 : 0 }, Flags(members[id])));
            Assert.Equal(new[] { approved ? 1 : 0, lockedOut ? 1 : 0 }, Flags(members[other]));
        }

        [Theory]
        [InlineData("BulkManagerMemberApproveActionsDialogApi", false, true)]
        [InlineData("BulkManagerMemberUnApproveActionsDialogApi", true, false)]
        [InlineData("BulkManagerMemberLockActionsDialogApi", false, true)]
        [InlineData("BulkManagerMemberUnLockActionsDialogApi", true, false)]
        public void Flag_actions_go_on_past_a_member_deleted_since_it_was_selected(string controller, bool before, bool after)
        {
            // "UnLock" also contains "Lock", so this is true for both lock dialogs and false for
            // both approve dialogs.
            var lockAction = controller.Contains("Lock");
            // For lock dialogs the member is approved and locked out exactly when before is true.
            // For approve dialogs only approved follows before. For example, UnLock with before
            // true seeds a member that is both approved and locked out.
            var member = Member("next", approved: before || lockAction, lockedOut: lockAction && before);

            // Id 999999 is given no member here, and it comes first in the selection. The action
            // has to move past it for the real member to change.
            Run(controller, new[] { 999999, member });

            // Reads the locked-out flag (index 1) for lock dialogs and the approved flag (index 0)
            // otherwise.
            Assert.Equal(after ? 1 : 0, Flags(Search()[member])[lockAction ? 1 : 0]);
        }

        [Fact]
        public void Delete_removes_the_selected_members()
        {
            var readers = site.Database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE text = 'Readers'");
            var gone = seed.Member(memberType, "gone", "gone", groups: new[] { readers });
            var kept = Member("kept");

            Run("BulkManagerMemberDeleteActionsDialogApi", gone);

            var members = Search();
            Assert.False(members.ContainsKey(gone));
            Assert.True(members.ContainsKey(kept));
            // Adds up the deleted id's rows in the node, member, content, property-data and
            // group-link tables. The sum is 0 only if the delete left nothing behind in any of
            // them.
            Assert.Equal(0, site.Database.ExecuteScalar<int>(
                "SELECT (SELECT COUNT(*) FROM umbracoNode WHERE id = @0) + (SELECT COUNT(*) FROM cmsMember WHERE nodeId = @0) + (SELECT COUNT(*) FROM cmsContent WHERE nodeId = @0) + (SELECT COUNT(*) FROM cmsPropertyData WHERE contentNodeId = @0) + (SELECT COUNT(*) FROM cmsMember2MemberGroup WHERE Member = @0)", gone));
        }

        /// <summary>
        /// Both members start in Readers and only Writers gets ticked. Keeping the current groups
        /// gives both groups, while dropping them first leaves Writers alone.
        /// </summary>
        [Theory]
        [InlineData(false, "Readers,Writers")]
        [InlineData(true, "Writers")]
        public void Assign_groups_adds_the_ticked_groups_after_dropping_the_current_ones_if_asked(bool removeCurrent, string expected)
        {
            var readers = site.Database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE text = 'Readers'");
            // The removeCurrent suffix gives each theory row its own logins.
            var member = seed.Member(memberType, "grouped" + removeCurrent, "grouped" + removeCurrent, groups: new[] { readers });
            // This member is in Readers too but is not selected, so it must still be in Readers
            // afterwards.
            var other = seed.Member(memberType, "ungrouped" + removeCurrent, "ungrouped" + removeCurrent, groups: new[] { readers });

            Run("BulkManagerAssignMemberGroupActionsDialogApi", new[] { member }, model =>
            {
                model["RemoveCurrent"] = removeCurrent;
                // Ticks Writers in the group list that Initialize returned. RemoveCurrent and this
                // tick are what Execute receives.
                model["Groups"]["listItems"].Single(i => (string)i["name"] == "Writers")["selected"] = true;
            });

            Assert.Equal(expected, string.Join(",", Groups(member)));
            Assert.Equal("Readers", string.Join(",", Groups(other)));
        }

        /// <summary>
        /// With ticked null no list item matches, so nothing is ticked and Validate must return the
        /// message. With Readers ticked it must return no message.
        /// </summary>
        [Theory]
        [InlineData(null, "Select at least one group")]
        [InlineData("Readers", null)]
        public void Assign_groups_asks_for_a_ticked_group(string ticked, string message)
        {
            var model = site.Post("bulkmanager/BulkManagerAssignMemberGroupActionsDialogApi/Initialize", new[] { "1" });
            // Initialize lists both seeded groups, in name order.
            Assert.Equal(new[] { "Readers", "Writers" }, model["Groups"]["listItems"].Select(i => (string)i["name"]));
            model["RemoveCurrent"] = true;
            foreach (var item in model["Groups"]["listItems"].Where(i => (string)i["name"] == ticked))
            {
                item["selected"] = true;
            }

            var validated = site.Post("bulkmanager/BulkManagerAssignMemberGroupActionsDialogApi/Validate", model);

            // An expected null is turned into an empty array, so the assertion checks for no
            // messages at all.
            Assert.Equal(message == null ? new string[0] : new[] { message }, validated["validationMessages"].Select(m => (string)m));
        }

        private int Member(string name, bool approved = true, bool lockedOut = false)
        {
            // Adds six hex characters from a new Guid, and the result serves as both the name and
            // the login.
            name += Guid.NewGuid().ToString("N").Substring(0, 6);
            return seed.Member(memberType, name, name, approved, lockedOut);
        }

        /// <summary>The dialog's lifecycle: Initialize on the selected members, Execute, then GetStatus.</summary>
        private JToken Run(string controller, int[] selected, Action<JToken> fill = null)
        {
            // Initialize receives the selected ids as strings.
            var model = site.Post("bulkmanager/" + controller + "/Initialize", selected.Select(id => id.ToString()));
            fill?.Invoke(model);
            model = site.Post("bulkmanager/" + controller + "/Execute", model);
            return site.Post("bulkmanager/" + controller + "/GetStatus", model);
        }

        private JToken Run(string controller, int selected)
        {
            return Run(controller, new[] { selected });
        }

        /// <summary>Every member by id, with the approved and locked-out columns, from the member manager's search (behind the licence check).</summary>
        private Dictionary<int, DataRow> Search()
        {
            var provider = new BulkManagerMemberProvider();
            var columns = provider.GetColumns();
            // Selects only the approved and locked-out columns, which Flags reads.
            columns.ForEach(c => c.Selected = c.Alias == Seed.Approved || c.Alias == Seed.LockedOut);
            // Searches with no filter and no sort column, then keys every row by member id.
            // ToDictionary would throw if an id appeared twice.
            return provider.Search(new List<BulkManagerFilterItem>(), columns, null, OrderByDirection.Asc).Rows.Cast<DataRow>()
                .ToDictionary(r => Convert.ToInt32(r["umbracoMemberId"]));
        }

        private static int[] Flags(DataRow row)
        {
            // Converts both flags to 0 or 1, whatever numeric type the columns hold.
            return new[] { Convert.ToInt32(row[Seed.Approved]), Convert.ToInt32(row[Seed.LockedOut]) };
        }

        private IEnumerable<string> Groups(int member)
        {
            // Returns the member's group names in alphabetical order, so joined strings compare
            // predictably.
            return site.Database.Fetch<string>("SELECT g.text FROM cmsMember2MemberGroup mg INNER JOIN umbracoNode g ON g.id = mg.MemberGroup WHERE mg.Member = @0 ORDER BY g.text", member);
        }
    }
}
