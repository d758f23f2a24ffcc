/*
 * Checks what starting the site does: the state table migration, the ClientDependency handling on
 * a first start, and the trial license answer. All tests share one Site through xUnit's class
 * fixture, so each test must leave it booted on its own database.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BulkManager.Host;
using Xunit;

namespace BulkManager.Tests
{
    public class StartTests : IClassFixture<Site>
    {
        private readonly Site site;

        public StartTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void The_migration_creates_the_state_table_once()
        {
            var columns = site.Database.Fetch<string>("SELECT name FROM pragma_table_info('BulkManagerState')");
            Assert.Equal(new[] { "Id", "Name", "ProviderId", "BindDataOnLoad", "UserId", "State" }, columns);
            // A row added before the restart shows that a second start neither recreates nor
            // empties the table, while the migration stays recorded once.
            site.Database.Execute("INSERT INTO BulkManagerState (Id, Name, ProviderId, BindDataOnLoad, UserId, State) VALUES ('6C4B2FC1-5E4F-4C3B-9B36-4A2F6E1D0A11', 'kept', 'p', 0, 0, '')");

            site.Start();

            Assert.Equal(new[] { "2.0.0" }, site.Database.Fetch<string>("SELECT version FROM umbracoMigration WHERE name = 'BulkManager'").ToArray());
            Assert.Equal(1, site.Database.ExecuteScalar<int>("SELECT COUNT(*) FROM BulkManagerState"));
        }

        [Fact]
        public void The_first_start_raises_the_ClientDependency_version_and_empties_its_cache()
        {
            var root = Path.Combine(site.Folder, "site");
            var cache = Directory.CreateDirectory(Path.Combine(root, "App_Data", "TEMP", "ClientDependency")).FullName;
            var config = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "Config")).FullName, "ClientDependency.config");
            File.WriteAllText(config, "<clientDependency version=\"41\" />");
            File.WriteAllText(Path.Combine(cache, "cached.js"), string.Empty);
            try
            {
                // Boots a new folder with the prepared root, so this counts as a first start;
                // version 41 in the config should become 42.
                Program.Boot(Directory.CreateDirectory(Path.Combine(site.Folder, "new")).FullName, root);

                Assert.Equal("42", XDocument.Load(config).Root.Attribute("version").Value);
                Assert.Empty(Directory.GetFiles(cache));
            }
            finally
            {
                // Boots the shared site again so later tests use its database, not the one just
                // created.
                site.Start();
            }
        }

        [Fact]
        public void LicenseInfo_answers_the_refused_trial()
        {
            // The trial is refused, so the answer flags both a license error and a trial license.
            var license = site.Get("bulkmanager/BulkManagerApi/LicenseInfo");

            Assert.True((bool)license["licenseError"]);
            Assert.True((bool)license["trialLicense"]);
            Assert.StartsWith("Bulk Manager runs in trial mode", (string)license["licenseMessage"]);
        }
    }
}
