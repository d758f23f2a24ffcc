/*
 * Drives the document bulk actions through their dialog controllers against the shared Site
 * fixture, and checks the outcome in Umbraco's tables or through ContentService. Each test seeds
 * its own documents with Seed, mostly through Doc, which uses the "page" type, sets Day as the
 * update date and stores a title and a date value. Run posts Initialize with the selected ids,
 * merges the option values into the returned model, posts Execute and then GetStatus, and requires
 * no validation messages and a finished status. Tests that need the intermediate models post the
 * routes themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BulkManager.Providers.BulkActionProviders.Content.ChangeContentType;
using Newtonsoft.Json.Linq;
using Umbraco.Core;
using Umbraco.Web;
using Umbraco.Web.Security;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>The bulk actions on documents through their dialog controllers: Initialize, Execute, GetStatus.</summary>
    public class ContentActionTests : IClassFixture<Site>
    {
        /// <summary>
        /// This is a fixed reference date. Doc stamps every seeded document's update date with it,
        /// so a newest version updated after Day shows that the action saved the document again.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 2, 1);
        private readonly Site site;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own Seed over the
        /// fixture's shared database.
        /// </summary>
        private readonly Seed seed;
        private readonly int page;

        public ContentActionTests(Site site)
        {
            this.site = site;
            seed = new Seed(site.Database);
            // This is the content type id of "page". Doc uses it for every seeded document, and
            // the ChangeDoctype test uses it to check that no page property values remain.
            page = seed.ActionType("page");
        }

        /// <summary>
        /// The columns are IncludeChildren, IncludeUnpublished, whether the published child gets a
        /// newer update date, and whether the unpublished child ends up published. For example,
        /// with children but not unpublished, only the published child is saved again and the
        /// unpublished one stays unpublished.
        /// </summary>
        [Theory]
        [InlineData(false, false, false, false)]
        [InlineData(true, false, true, false)]
        [InlineData(true, true, true, true)]
        public void Publish_publishes_the_selection_and_the_children_asked_for(bool children, bool unpublished, bool publishedChildRepublished, bool unpublishedChildPublished)
        {
            // The selected roots start unpublished and pending. Under them sit a published child
            // and an unpublished child, so the two children options are tested apart from the
            // selection itself.
            var first = Doc(-1, "first", DocumentState.Unpublished);
            var second = Doc(-1, "second", DocumentState.Pending);
            var publishedChild = Doc(first, "published child");
            var unpublishedChild = Doc(second, "unpublished child", DocumentState.Unpublished);

            Run("BulkManagerContentPublishActionsDialogApi", new[] { first, second }, new { IncludeChildren = children, IncludeUnpublished = unpublished });

            Assert.True(Published(first) && Published(second));
            // Doc sets the update date to Day, so a later date on the newest cmsDocument row means
            // the action republished the child.
            Assert.Equal(publishedChildRepublished, site.Database.ExecuteScalar<DateTime>("SELECT updateDate FROM cmsDocument WHERE nodeId = @0 AND newest = 1", publishedChild) > Day);
            Assert.Equal(unpublishedChildPublished, Published(unpublishedChild));
        }

        [Fact]
        public void UnPublish_leaves_no_published_version()
        {
            var first = Doc(-1, "first");
            var second = Doc(-1, "second", DocumentState.Pending);

            Run("BulkManagerContentUnPublishActionsDialogApi", new[] { first, second });

            Assert.False(Published(first) || Published(second));
            // This counts all cmsDocument rows of both documents. Three fits one row for the
            // published first and two for the pending second, so unpublishing must neither add nor
            // drop version rows.
            Assert.Equal(3, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId IN (@0)", new[] { first, second }));
        }

        [Fact]
        public void Copy_puts_unpublished_related_copies_with_their_children_under_the_target()
        {
            var target = Doc(-1, "copy target");
            var first = Doc(-1, "first");
            var child = Doc(first, "child");
            var second = Doc(-1, "second");

            // The options ask for two copies of each selected document, each related to its
            // original.
            Run("BulkManagerContenCopyActionsDialogApi", new[] { first, second }, new { Location = new { id = target }, NrOfCopies = 2, RelateToOriginal = true });

            var copies = Children(target);
            // Copies are made round by round in selection order. The first round keeps the names
            // and the second adds " (1)", giving first, second, first (1), second (1).
            Assert.Equal(new[] { "first", "second", "first (1)", "second (1)" }, copies.Select(c => c.Name));
            Assert.All(copies, c => Assert.Equal("-1," + target + "," + c.Id, c.Path));
            Assert.All(copies, c => Assert.False(Published(c.Id)));
            Assert.Equal("first title", copies[0].GetValue("title"));
            // copies[2] is "first (1)", whose child was copied along with it.
            Assert.Equal(new[] { "child" }, Children(copies[2].Id).Select(c => c.Name));
            // Each copy of first, and of its child, adds one relation with the original as parent,
            // which gives two relations each.
            Assert.Equal(2, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoRelation WHERE parentId = @0", first));
            Assert.Equal(2, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoRelation WHERE parentId = @0", child));
        }

        [Fact]
        public void Move_puts_the_selection_under_the_target_with_paths_and_levels()
        {
            // The target sits under another root, so it is at level 2. The moved documents must
            // therefore land at level 3 and their child at level 4.
            var target = Doc(Doc(-1, "move root"), "move target");
            var first = Doc(-1, "first");
            var child = Doc(first, "child");
            var second = Doc(-1, "second", DocumentState.Unpublished);

            Run("BulkManagerContentMoveActionsDialogApi", new[] { first, second }, new { Location = new { id = target } });

            var moved = Children(target);
            Assert.Equal(new[] { first, second }, moved.Select(c => c.Id));
            Assert.Equal(new[] { 3, 3 }, moved.Select(c => c.Level));
            // This reads path and level as one string such as "-1,root,target,first,child:4",
            // joined with SQL's || concatenation.
            var movedChild = site.Database.Fetch<string>("SELECT path || ':' || level FROM umbracoNode WHERE id = @0", child).Single();
            Assert.Equal(moved[0].Path + "," + child + ":4", movedChild);
            // Moving keeps each document's publish state.
            Assert.True(Published(first));
            Assert.False(Published(second));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Delete_sends_to_the_recycle_bin_or_removes(bool permanent)
        {
            var first = Doc(-1, "first");
            var child = Doc(first, "child");
            var second = Doc(-1, "second", DocumentState.Pending);
            var ids = new[] { first, child, second };

            Run("BulkManagerContentDeleteActionsDialogApi", new[] { first, second }, new { PermanentDelete = permanent });

            // Trashing moves only the two selected documents under the content recycle bin (-20),
            // so two of the three ids match. The child stays under first but is flagged as
            // trashed.
            Assert.Equal(permanent ? 0 : 2, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE id IN (@0) AND parentID = -20 AND trashed = 1 AND path LIKE '-1,-20,%'", ids));
            Assert.Equal(permanent ? 0 : 1, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE id = @0 AND parentID = @1 AND trashed = 1", child, first));
            // Trashed documents keep their cmsDocument rows, four for these three ids. Permanent
            // deletion leaves none, and neither way may a row stay published.
            Assert.Equal(permanent ? 0 : 4, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId IN (@0)", ids));
            Assert.Equal(0, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId IN (@0) AND published = 1", ids));
            if (permanent)
            {
                // The node, content, version and property row counts are summed into one number,
                // which must be zero after permanent deletion.
                Assert.Equal(0, site.Database.ExecuteScalar<int>("SELECT (SELECT COUNT(*) FROM umbracoNode WHERE id IN (@0)) + (SELECT COUNT(*) FROM cmsContent WHERE nodeId IN (@0)) + (SELECT COUNT(*) FROM cmsContentVersion WHERE ContentId IN (@0)) + (SELECT COUNT(*) FROM cmsPropertyData WHERE contentNodeId IN (@0))", ids));
            }
        }

        [Theory]
        [InlineData(1, 1, 2)]
        [InlineData(0, 1, 2)]
        [InlineData(3, 3, 3)]
        public void DeleteVersions_keeps_the_newest_and_the_published_version(int keep, int publishedLeft, int pendingLeft)
        {
            var published = Doc(-1, "published");
            var pending = Doc(-1, "pending", DocumentState.Unpublished);
            // This adds three older versions to each document, dated one to three days before Day.
            // For pending, the version two days back is passed true. Since pending must still
            // count as published after the run, that flag gives it a published old version.
            for (var i = 1; i <= 3; i++)
            {
                seed.OldVersion(published, page, Day.AddDays(-i), values: Values("old"));
                seed.OldVersion(pending, page, Day.AddDays(-i), i == 2, Values("old"));
            }

            Run("BulkManagerContentDeleteVersionsActionsDialogApi", new[] { published, pending }, new { VersionsToKeep = keep });

            Assert.Equal(publishedLeft, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsContentVersion WHERE ContentId = @0", published));
            Assert.Equal(pendingLeft, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId = @0", pending));
            // Each kept version holds two property rows, title and date, so the count is twice the
            // number of versions left.
            Assert.Equal(publishedLeft * 2, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsPropertyData WHERE contentNodeId = @0", published));
            Assert.True(Published(published) && Published(pending));
        }

        [Fact]
        public void ChangeDoctype_gives_the_target_type_with_the_mapped_values_as_the_acting_user()
        {
            var first = Doc(-1, "first");
            var second = Doc(-1, "second", DocumentState.Unpublished);
            var route = "bulkmanager/BulkManagerContentChangeDocTypeActionsDialogApi/";
            // Initialize takes the ids as strings, and the only document type offered as a target
            // is "article".
            var model = (JObject)site.Post(route + "Initialize", new[] { first.ToString(), second.ToString() });
            Assert.Equal(new[] { "article" }, model["TargetDoctype"]["items"].Select(i => (string)i["name"]));

            model["TargetDoctype"]["selectedItem"] = "article";
            // Update with the chosen type fills in the template choice and one mapping row per
            // source property. Title is preselected as "heading", and date is offered only an
            // empty choice or "stamp".
            model = (JObject)site.Post(route + "Update", model.ToString());
            Assert.Equal("articleAlt", (string)model["Templates"]["selectedItem"]);
            var mapping = model["FieldMapping"]["items"];
            Assert.Equal(new[] { "title", "date" }, mapping.Select(i => (string)i["sourcePropertyAlias"]));
            Assert.Equal("heading", (string)mapping[0]["targetField"]["selectedItem"]);
            Assert.Equal(new[] { null, "stamp" }, mapping[1]["targetField"]["items"].Select(i => (string)i["name"]));
            mapping[1]["targetField"]["selectedItem"] = "stamp";

            // Execute runs as this user because UmbracoContext.Current is replaced. The finally
            // block restores the previous context for the tests that follow.
            var user = seed.User("editor", "editor");
            var signedIn = UmbracoContext.Current;
            UmbracoContext.Current = new UmbracoContext(ApplicationContext.Current, new WebSecurity(user));
            try
            {
                model = (JObject)site.Post(route + "Execute", model.ToString());
            }
            finally
            {
                UmbracoContext.Current = signedIn;
            }

            Assert.True((bool)site.Post(route + "GetStatus", model.ToString())["finished"]);
            var changed = ApplicationContext.Current.Services.ContentService.GetById(first);
            Assert.Equal("article", changed.ContentType.Alias);
            Assert.Equal("articleAlt", changed.Template.Alias);
            Assert.Equal("first title", changed.GetValue("heading"));
            Assert.Equal(Day, changed.GetValue("stamp"));
            // The change keeps each document's publish state: first stays published, and second
            // stays unpublished below.
            Assert.True(changed.Published);
            // The new version of first must be stored with the acting user as documentUser.
            Assert.Equal(user, site.Database.ExecuteScalar<int>("SELECT documentUser FROM cmsDocument WHERE nodeId = @0 AND newest = 1", first));
            Assert.False(Published(second));
            // After the change, neither document keeps any property value that belongs to a page
            // property type.
            Assert.Equal(0, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsPropertyData d INNER JOIN cmsPropertyType t ON t.id = d.propertytypeid WHERE d.contentNodeId IN (@0) AND t.contentTypeId = @1", new[] { first, second }, page));
        }

        [Fact]
        public void GetStatus_and_Cancel_answer_for_an_id_no_longer_in_the_queue()
        {
            var route = "bulkmanager/BulkManagerContentUnPublishActionsDialogApi/";
            var model = site.Post(route + "Initialize", new[] { Doc(-1, "unpublished").ToString() });
            // Execute queues the unpublish. Cancel then answers with the canceled message, and
            // GetStatus for the same model, whose id is no longer queued, answers finished.
            model = site.Post(route + "Execute", model.ToString());

            var canceled = site.Post(route + "Cancel", model.ToString());
            var status = site.Post(route + "GetStatus", canceled.ToString());

            Assert.Equal("The action is canceled", (string)canceled["statusMessage"]);
            Assert.True((bool)status["finished"]);
            Assert.Equal("Finished", (string)status["statusMessage"]);
        }

        /// <summary>
        /// The columns are the controller, whether a target document exists, the number of copies,
        /// and the single expected message. A null Location id gives "Select a location", and a
        /// target with zero copies gives "Enter the number of copies".
        /// </summary>
        [Theory]
        [InlineData("BulkManagerContenCopyActionsDialogApi", 0, 1, "Select a location")]
        [InlineData("BulkManagerContenCopyActionsDialogApi", 1, 0, "Enter the number of copies")]
        [InlineData("BulkManagerContentMoveActionsDialogApi", 0, 1, "Select a location")]
        public void Execute_without_a_target_answers_the_validation_message(string controller, int withTarget, int copies, string message)
        {
            var selected = Doc(-1, "stays");
            var target = withTarget == 1 ? Doc(-1, "empty target") : (int?)null;
            var model = (JObject)site.Post("bulkmanager/" + controller + "/Initialize", new[] { selected.ToString() });
            model.Merge(JObject.FromObject(new { Location = new { id = target }, NrOfCopies = copies }));
            // Counting nodes before Execute lets the checks below show that nothing was copied or
            // moved.
            var nodes = site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode");

            var answer = site.Post("bulkmanager/" + controller + "/Execute", model.ToString());

            Assert.Equal(new[] { message }, answer["validationMessages"].Select(m => (string)m));
            Assert.Equal(-1, site.Database.ExecuteScalar<int>("SELECT parentID FROM umbracoNode WHERE id = @0", selected));
            Assert.Equal(nodes, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode"));
        }

        [Fact]
        public void ChangeDoctype_refuses_a_selection_of_several_document_types_and_shows_only_the_type_first()
        {
            // One page and one article are selected, so the selection holds two document types.
            var selection = new[] { Doc(-1, "a page").ToString(), seed.Document(seed.ActionType("article"), -1, "an article").ToString() };

            var model = site.Post("bulkmanager/BulkManagerContentChangeDocTypeActionsDialogApi/Initialize", selection);

            Assert.True((bool)model["multipleSourceDoctypes"] && (bool)model["hideOk"]);
            Assert.Equal(new[] { "The selected documents have more than one document type" }, model["validationMessages"].Select(m => (string)m));
            // A fresh dialog model renders the document type field but not the templates field, so
            // only the type choice shows at first.
            var dialog = new ChangeDoctypeDialogModel();
            Assert.True(dialog.RenderField("documentType"));
            Assert.False(dialog.RenderField("templates"));
        }

        [Fact]
        public void A_dialog_action_that_fails_answers_its_own_error()
        {
            // The test expects id 999999 to match no document, so Initialize fails and the answer
            // must be a 500 carrying the exception type.
            var error = site.Post("bulkmanager/BulkManagerContentChangeDocTypeActionsDialogApi/Initialize", new[] { "999999" }, HttpStatusCode.InternalServerError);

            Assert.Equal("System.NullReferenceException", (string)error["ExceptionType"]);
        }

        /// <summary>
        /// This seeds a page document, published unless told otherwise, created ten days before Day
        /// and updated on Day. Its title is its name plus " title", for example "first title", and
        /// its date is Day.
        /// </summary>
        private int Doc(int parentId, string name, DocumentState state = DocumentState.Published)
        {
            return seed.Document(page, parentId, name, state, createDate: Day.AddDays(-10), updateDate: Day, values: Values(name + " title"));
        }

        private Dictionary<string, object> Values(string title)
        {
            return new Dictionary<string, object> { { "title", title }, { "date", Day } };
        }

        /// <summary>
        /// This returns true when any cmsDocument row of the node is flagged as published,
        /// whichever version that row belongs to.
        /// </summary>
        private bool Published(int id)
        {
            return site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId = @0 AND published = 1", id) > 0;
        }

        private List<Umbraco.Core.Models.IContent> Children(int id)
        {
            return ApplicationContext.Current.Services.ContentService.GetChildren(id).ToList();
        }

        /// <summary>Initialize with the selected ids, Execute with the values, GetStatus: finished with its message.</summary>
        private void Run(string controller, IEnumerable<int> selected, object values = null)
        {
            var route = "bulkmanager/" + controller + "/";
            var model = (JObject)site.Post(route + "Initialize", selected.Select(i => i.ToString()).ToArray());
            // Merging adds or overwrites the option properties on the Initialize model. With no
            // values, the empty object leaves the model unchanged.
            model.Merge(JObject.FromObject(values ?? new object()));
            var executed = site.Post(route + "Execute", model.ToString());
            Assert.Empty(executed["validationMessages"]);

            // GetStatus gets the model that Execute answered, not the one from Initialize.
            var status = site.Post(route + "GetStatus", executed.ToString());

            Assert.True((bool)status["finished"]);
            Assert.Equal("Finished", (string)status["statusMessage"]);
        }
    }
}
