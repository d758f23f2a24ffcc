// Stand-in for Umbraco 7's migrations (Umbraco.Core.Persistence.Migrations): the runner finds the
// [Migration] classes of a product between the current and the target version, runs their Up() in
// version and sort order, and records the target version in umbracoMigration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Semver;
using Umbraco.Core.Logging;
using Umbraco.Core.Persistence.SqlSyntax;
using Umbraco.Core.Services;

namespace Umbraco.Core.Persistence.Migrations
{
    public interface IMigration
    {
        void Up();
        void Down();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MigrationAttribute : Attribute
    {
        public MigrationAttribute(string targetVersion, int sortOrder, string product)
        {
            TargetVersion = SemVersion.Parse(targetVersion);
            SortOrder = sortOrder;
            ProductName = product;
        }

        public SemVersion TargetVersion { get; }
        public int SortOrder { get; }
        public string ProductName { get; }
    }

    public abstract class MigrationBase : IMigration
    {
        protected MigrationBase(ISqlSyntaxProvider sqlSyntax, ILogger logger)
        {
            SqlSyntax = sqlSyntax;
            Logger = logger;
        }

        protected ISqlSyntaxProvider SqlSyntax { get; }
        protected ILogger Logger { get; }

        public abstract void Up();
        public abstract void Down();
    }

    public class MigrationRunner
    {
        private readonly IMigrationEntryService migrationEntryService;
        private readonly ILogger logger;
        private readonly SemVersion currentVersion;
        private readonly SemVersion targetVersion;
        private readonly string productName;

        public MigrationRunner(IMigrationEntryService migrationEntryService, ILogger logger, SemVersion currentVersion, SemVersion targetVersion, string productName)
        {
            this.migrationEntryService = migrationEntryService;
            this.logger = logger;
            this.currentVersion = currentVersion;
            this.targetVersion = targetVersion;
            this.productName = productName;
        }

        /// <summary>
        /// The database argument is ignored, and each migration's Up or Down runs directly.
        /// Umbraco's runner executes the SQL expressions that migrations collect on that database.
        /// </summary>
        public virtual bool Execute(Database database, bool isUpgrade)
        {
            var migrations = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => typeof(IMigration).IsAssignableFrom(t) && !t.IsAbstract)
                .SelectMany(t => t.GetCustomAttributes<MigrationAttribute>().Select(a => new { Type = t, Attribute = a }))
                .Where(m => m.Attribute.ProductName == productName
                            && m.Attribute.TargetVersion.CompareTo(currentVersion) > 0
                            && m.Attribute.TargetVersion.CompareTo(targetVersion) <= 0)
                .OrderBy(m => m.Attribute.TargetVersion)
                .ThenBy(m => m.Attribute.SortOrder)
                .ToList();

            foreach (var migration in migrations)
            {
                var instance = (IMigration)Activator.CreateInstance(migration.Type, SqlSyntaxContext.SqlSyntaxProvider, logger);
                // Down runs in the same ascending order, over versions above current and up to
                // target. Umbraco's runner downgrades the range between target and current in
                // descending order.
                if (isUpgrade) instance.Up(); else instance.Down();
            }

            migrationEntryService.CreateEntry(productName, targetVersion);
            return true;
        }
    }
}
