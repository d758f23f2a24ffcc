/*
 * On application start, finds the highest recorded BulkManager migration version and, unless it
 * equals 2.0.0, runs the migration runner from that version up to 2.0.0 against the database. A
 * successful run is followed by clearing the ClientDependency cache so new client files are
 * served. Any failure is logged rather than thrown, so startup continues.
 */
using BulkManager.Extensions.Helpers;
using Semver;
using System;
using System.Linq;
using Umbraco.Core;
using Umbraco.Core.Persistence.Migrations;
using Umbraco.Web;

namespace BulkManager.Core.Installer
{
    /// <summary>
    /// Runs the BulkManager migrations when the application starts
    /// </summary>
    public class BulkManagerInstaller : ApplicationEventHandler
    {
        /// <summary>
        /// Name under which migration entries are looked up; InstallDTOMigrations registers under
        /// the same name.
        /// </summary>
        private const string MigrationName = "BulkManager";

        protected override void ApplicationStarted(UmbracoApplicationBase umbracoApplication, ApplicationContext applicationContext)
        {
            CheckMigrationStatus();
        }

        private static void CheckMigrationStatus()
        {
            // With no recorded migration the run starts from 0.0.0, so every migration up to 2.0.0
            // applies.
            var currentMigration = new SemVersion(0, 0, 0, string.Empty, string.Empty);

            var migration = ApplicationContext.Current.Services.MigrationEntryService
                                              .GetAll(MigrationName).OrderByDescending(m => m.Version).FirstOrDefault();

            if (migration != null)
            {
                currentMigration = migration.Version;
            }

            var latestVersion = new SemVersion(2, 0, 0, string.Empty, string.Empty);
            // Only an exact match skips the runner; any other recorded version still reaches it.
            if (latestVersion.Equals(currentMigration))
            {
                return;
            }

            //If not, we'll run the remaining migrations
            var migrationRunner = new MigrationRunner(
                ApplicationContext.Current.Services.MigrationEntryService,
                ApplicationContext.Current.ProfilingLogger.Logger,
                currentMigration,
                latestVersion,
                MigrationName);
            try
            {
                // The true argument runs the migrations as an upgrade.
                migrationRunner.Execute(
#pragma warning disable 612,618
                    UmbracoContext.Current.Application.DatabaseContext.Database, true);
#pragma warning restore 612,618
                // An exception from Execute skips this step, so the cache is cleared only after
                // the migrations succeed.
                var clear = new Core.Installer.InstallerActions.ClearClientDependencyCacheAction();
                clear.Install();
            }
            catch (Exception ex)
            {
                LogHelper.LogError<BulkManagerInstaller>("An error occured while attempting to run migrations", ex);
            }
        }
    }
}
