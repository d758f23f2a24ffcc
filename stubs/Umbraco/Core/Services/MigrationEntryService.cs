// Stand-in for Umbraco 7's IMigrationEntryService: the umbracoMigration table.
using System;
using System.Collections.Generic;
using System.Linq;
using Semver;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IMigrationEntryService
    {
        IMigrationEntry CreateEntry(string migrationName, SemVersion version);
        IEnumerable<IMigrationEntry> GetAll(string migrationName);
    }

    public class MigrationEntryService : RepositoryService, IMigrationEntryService
    {
        public MigrationEntryService(UmbracoDatabase database) : base(database)
        {
        }

        public IMigrationEntry CreateEntry(string migrationName, SemVersion version)
        {
            var entry = new MigrationEntry { MigrationName = migrationName, Version = version, CreateDate = DateTime.Now };
            // The new row's id is not read back, so the returned entry keeps its default Id,
            // unlike Umbraco's, which carries the stored id.
            Database.Execute("INSERT INTO umbracoMigration (name, createDate, version) VALUES (@0, @1, @2)", migrationName, entry.CreateDate, version.ToString());
            return entry;
        }

        public IEnumerable<IMigrationEntry> GetAll(string migrationName)
        {
            return Database.Fetch<MigrationRow>("SELECT name, createDate, version FROM umbracoMigration WHERE name = @0", migrationName)
                .Select(r => new MigrationEntry { MigrationName = r.Name, CreateDate = r.CreateDate, Version = SemVersion.Parse(r.Version) })
                .ToList();
        }

        private class MigrationRow
        {
            public string Name { get; set; }
            public DateTime CreateDate { get; set; }
            public string Version { get; set; }
        }
    }
}
