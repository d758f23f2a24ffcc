/*
 * Migration 2.0.0 for BulkManager: Up creates the BulkManagerState table and then deletes every
 * umbracoMigration row whose name starts with BulkManager, while Down leaves the table in place.
 */
using BulkManager.Core.Installer.InstallerActions;
using BulkManager.Core.Models.DTO;
using BulkManager.Extensions.Helpers;
using Umbraco.Core.Logging;
using Umbraco.Core.Persistence.Migrations;
using Umbraco.Core.Persistence.SqlSyntax;

namespace BulkManager.Core.Installer.Migrations
{
    [Migration("2.0.0", 2, "BulkManager")]
    public class InstallDTOMigrations : MigrationBase
    {
        public InstallDTOMigrations(ISqlSyntaxProvider sqlSyntax, ILogger logger) : base(sqlSyntax, logger) { }


        public override void Down()
        {
            var installer = new CreateDTO<BulkmanagerStateDTO>();
            installer.UnInstall();
        }

        public override void Up()
        {
            var installer = new CreateDTO<BulkmanagerStateDTO>();
            installer.Install();
            // The LIKE pattern matches any name that begins with BulkManager.
            ContextHelper.DataBase.Execute("DELETE FROM umbracoMigration WHERE name like 'BulkManager%';");
        }
    }
}
