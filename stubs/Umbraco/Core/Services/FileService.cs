// Stand-in for Umbraco 7's IFileService: templates from cmsTemplate and umbracoNode.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IFileService
    {
        ITemplate GetTemplate(string alias);
        IEnumerable<ITemplate> GetTemplates(params string[] aliases);
    }

    public class FileService : RepositoryService, IFileService
    {
        public FileService(UmbracoDatabase database) : base(database)
        {
        }

        public ITemplate GetTemplate(string alias)
        {
            return GetTemplates(alias).FirstOrDefault();
        }

        public IEnumerable<ITemplate> GetTemplates(params string[] aliases)
        {
            // Only id, alias and name are read; Umbraco's templates also carry their view content
            // and master template.
            return Database.Fetch<Template>("SELECT t.nodeId AS Id, t.alias AS Alias, n.text AS Name FROM cmsTemplate t INNER JOIN umbracoNode n ON n.id = t.nodeId ORDER BY n.text")
                .Where(t => aliases == null || aliases.Length == 0 || aliases.Contains(t.Alias, StringComparer.InvariantCultureIgnoreCase))
                .ToList();
        }
    }
}
