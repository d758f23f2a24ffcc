/*
 * Runs the media Copy, Move and Delete dialogs through their routes on a shared MediaSite, then
 * checks the outcome with MediaSite.Search and with SQL on the Umbraco tables. Every test makes
 * its own media through NewMedia and seed.Media and records each new id in site.Ids by name, so
 * the tests do not touch each other's items. Each action runs Initialize with the selected ids;
 * Open wraps that step, and Execute wraps Validate, Execute and GetStatus, whose answer carries
 * finished.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>The media dialogs (no licence check) through their controllers; each test on its own folder and images.</summary>
    public class MediaActionTests : IClassFixture<MediaSite>
    {
        private readonly MediaSite site;
        private readonly Seed seed;

        public MediaActionTests(MediaSite site)
        {
            this.site = site;
            // The seed writes to the fixture's database, so new items are visible to the routes
            // and to Search.
            seed = new Seed(site.Database);
        }

        [Fact]
        public void Copy_makes_related_copies_with_their_values_under_the_target()
        {
            var target = NewMedia("Copies");

            var model = Open("Copy", "one.jpg", "two.jpg");
            // The target folder is given by its id in Location.
            model["Location"]["id"] = site.Ids[target];
            // Asks Copy to relate each original to its copy; the relateMediaOnCopy query below
            // checks this.
            model["RelateToOriginal"] = true;
            model = Execute("Copy", model);

            Assert.True((bool)model["finished"]);
            // Search replaces {Copies} with the folder's id, so this finds the children of Copies.
            var copies = site.Search("pickerPredValues", "Equals", "{'id':{" + target + "}}");
            Assert.Equal(new[] { "one.jpg", "two.jpg" }, copies.Select(r => (string)r["Text"]));
            // The copies keep the file path of their originals.
            Assert.Equal(new[] { "/media/one.jpg", "/media/two.jpg" }, copies.Select(r => (string)r["umbracoFile"]));
            // The name search now finds both the original and its copy.
            Assert.Equal(2, site.Search("stringPredicate", "Contains", "{'text':'one.jpg'}").Count);
            // The relateMediaOnCopy relations from the two originals must point exactly at the
            // copies' ids.
            Assert.Equal(copies.Select(r => System.Convert.ToInt32(r["Id"])), site.Database.Fetch<int>(
                "SELECT r.childId FROM umbracoRelation r INNER JOIN umbracoRelationType t ON t.id = r.relType WHERE t.alias = 'relateMediaOnCopy' AND r.parentId IN (@0, @1) ORDER BY r.childId",
                site.Ids["one.jpg"], site.Ids["two.jpg"]));
        }

        [Fact]
        public void Copying_a_folder_copies_its_items_under_the_copy_and_leaves_the_originals()
        {
            var gallery = site.Ids[NewMedia("Gallery")];
            // Records is a root folder holding sunset.png and the folder Minutes, which holds
            // minutes.png: four nodes on three levels.
            var records = NewMedia("Records", site.Ids["Folder"], null);
            var sunset = seed.Media(site.Ids["Image"], records, "sunset.png", "/media/sunset.png");
            var minutes = seed.Media(site.Ids["Folder"], records, "Minutes");
            var originals = new[] { records, sunset, minutes, seed.Media(site.Ids["Image"], minutes, "minutes.png", "/media/minutes.png") };

            // Selected items are posted as id strings.
            var model = site.Post(Route("Copy", "Initialize"), new[] { records.ToString() });
            model["Location"]["id"] = gallery;
            model["RelateToOriginal"] = true;
            Assert.True((bool)Execute("Copy", model)["finished"]);

            // The copy of Records is the only child of the new Gallery folder.
            var copy = site.Database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE parentID = @0", gallery);
            // One line per node, as text:level:mediaPath, for the copy and every node whose path
            // starts with the copy's path, in id order; the copy sits at level 2 under Gallery,
            // and folders have an empty media path.
            Assert.Equal(new[] { "Records:2:", "sunset.png:3:/media/sunset.png", "Minutes:3:", "minutes.png:4:/media/minutes.png" }, site.Database.Fetch<string>(
                "SELECT n.text || ':' || n.level || ':' || COALESCE(m.mediaPath, '') FROM umbracoNode n INNER JOIN cmsMedia m ON m.nodeId = n.id WHERE n.path = @0 OR n.path LIKE @1 ORDER BY n.id", copy, copy + ",%"));
            // One relation per original node, nested items included.
            Assert.Equal(4, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoRelation WHERE parentId IN (@0, @1, @2, @3)", originals[0], originals[1], originals[2], originals[3]));
            // The originals remain under Records.
            Assert.Equal(new[] { sunset, minutes }, site.Database.Fetch<int>("SELECT id FROM umbracoNode WHERE parentID = @0 ORDER BY id", records));
        }

        [Fact]
        public void Move_needs_a_target_and_moves_the_items_with_their_path_and_level()
        {
            var target = NewMedia("Archive");
            var model = Open("Move", "three.jpg", "four.jpg");
            // Without a Location, Validate answers a message, so Execute would not be reached.
            Assert.Equal(new[] { "Select where to move to" }, site.Post(Route("Move", "Validate"), model)["validationMessages"].Select(v => (string)v));

            model["Location"]["id"] = site.Ids[target];
            model = Execute("Move", model);

            Assert.True((bool)model["finished"]);
            var moved = site.Search("pickerPredValues", "Equals", "{'id':{" + target + "}}");
            // Search sorts by name, so four.jpg comes before three.jpg.
            Assert.Equal(new[] { "four.jpg", "three.jpg" }, moved.Select(r => (string)r["Text"]));
            // Each moved item now has level 2 and the path -1,target,own id.
            Assert.Equal(new[] { "2,-1," + site.Ids[target] + "," + site.Ids["four.jpg"], "2,-1," + site.Ids[target] + "," + site.Ids["three.jpg"] }, moved.Select(r => r["level"] + "," + r["path"]));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Delete_sends_the_items_to_the_recycle_bin_or_removes_them(bool permanentDelete)
        {
            // Appending the bool to the names keeps the two theory runs on separate items in Ids.
            var model = Open("Delete", "five" + permanentDelete, "six" + permanentDelete);
            model["PermanentDelete"] = permanentDelete;
            model = Execute("Delete", model);

            Assert.True((bool)model["finished"]);
            var ids = new[] { site.Ids["five" + permanentDelete], site.Ids["six" + permanentDelete] };
            // A search without filters leaves out trashed items as well as removed ones.
            Assert.DoesNotContain(site.Search(null), r => ids.Contains(System.Convert.ToInt32(r["Id"])));
            // Only a soft delete leaves both items in the recycle bin.
            Assert.Equal(permanentDelete ? 0 : 2, site.Search("OnlyRecycleBin", "Equals", "{'booleanSearch':true}").Count(r => ids.Contains(System.Convert.ToInt32(r["Id"]))));
            // The items' property data rows are kept on a soft delete, two in all, and removed on
            // a permanent delete.
            Assert.Equal(permanentDelete ? 0 : 2, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsPropertyData WHERE contentNodeId IN (@0, @1)", ids[0], ids[1]));
        }

        /// <summary>Opens the dialog of the action on new images.</summary>
        private JToken Open(string action, params string[] images)
        {
            // Each image is created at the root with type Image and the file /media/<name>.
            var selected = images.Select(n => NewMedia(n, site.Ids["Image"], "/media/" + n).ToString()).ToArray();
            var model = site.Post(Route(action, "Initialize"), selected);
            // Initialize echoes the selected ids in order.
            Assert.Equal(selected, model["selectedItems"].Select(i => (string)i));
            return model;
        }

        /// <summary>Validates, executes and asks the status.</summary>
        private JToken Execute(string action, JToken model)
        {
            // Validate must answer no messages before Execute runs.
            Assert.Empty(site.Post(Route(action, "Validate"), model)["validationMessages"]);
            site.Post(Route(action, "Execute"), model);
            return site.Post(Route(action, "GetStatus"), model);
        }

        private static string Route(string action, string method)
        {
            // E.g. Copy and Validate give
            // bulkmanager/BulkManagerMediaCopyActionsDialogApi/Validate.
            return "bulkmanager/BulkManagerMedia" + action + "ActionsDialogApi/" + method;
        }

        /// <summary>
        /// Creates a root folder without a file and returns its name; callers look up the id in
        /// site.Ids.
        /// </summary>
        private string NewMedia(string name)
        {
            NewMedia(name, site.Ids["Folder"], null);
            return name;
        }

        private int NewMedia(string name, int type, string file)
        {
            // Creates the item at the root (-1) and stores its id under the name, replacing any
            // earlier id of that name; the id is returned.
            return site.Ids[name] = seed.Media(type, -1, name, file);
        }
    }
}
