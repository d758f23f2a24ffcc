// Stand-in for Umbraco 7's IRelationService and IApplicationTreeService: relation types from
// umbracoRelationType; the back office's trees (kept in memory, as trees.config is not here).
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IRelationService
    {
        IEnumerable<IRelationType> GetAllRelationTypes(params int[] ids);
        void Relate(int parentId, int childId, IRelationType relationType);
    }

    public interface IApplicationTreeService
    {
        ApplicationTree GetByAlias(string treeAlias);
        void DeleteTree(ApplicationTree tree);
        void MakeNew(bool initialize, byte sortOrder, string applicationAlias, string alias, string title, string iconClosed, string iconOpened, string type);
    }

    public class RelationService : RepositoryService, IRelationService
    {
        public RelationService(UmbracoDatabase database) : base(database)
        {
        }

        public IEnumerable<IRelationType> GetAllRelationTypes(params int[] ids)
        {
            return Database.Fetch<RelationType>("SELECT id AS Id, alias AS Alias, name AS Name FROM umbracoRelationType")
                .Where(r => ids == null || ids.Length == 0 || ids.Contains(r.Id))
                .ToList();
        }

        public void Relate(int parentId, int childId, IRelationType relationType)
        {
            Database.Execute("INSERT INTO umbracoRelation (parentId, childId, relType, datetime, comment) VALUES (@0, @1, @2, @3, '')", parentId, childId, relationType.Id, System.DateTime.Now);
        }
    }

    public class ApplicationTreeService : IApplicationTreeService
    {
        private readonly List<ApplicationTree> trees = new List<ApplicationTree>();

        public ApplicationTree GetByAlias(string treeAlias)
        {
            return trees.FirstOrDefault(t => t.Alias == treeAlias);
        }

        public void DeleteTree(ApplicationTree tree)
        {
            trees.Remove(tree);
        }

        /// <summary>
        /// Adds a tree even when one with this alias already exists, and GetByAlias then finds the
        /// first; Umbraco's MakeNew adds nothing in that case.
        /// </summary>
        public void MakeNew(bool initialize, byte sortOrder, string applicationAlias, string alias, string title, string iconClosed, string iconOpened, string type)
        {
            trees.Add(new ApplicationTree { Initialize = initialize, SortOrder = sortOrder, ApplicationAlias = applicationAlias, Alias = alias, Title = title, IconClosed = iconClosed, IconOpened = iconOpened, Type = type });
        }
    }
}
