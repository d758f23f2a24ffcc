/*
 * Gets a relation type by alias, creating it with a direct SQL insert when it doesn't exist yet
 * and then reading it back through the relation service.
 */
using System;
using System.Linq;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using Umbraco.Core;
using Umbraco.Core.Models;

namespace BulkManager.Core.Helpers.UmbracoHelpers
{
    public class RelationTypeHelper
    {
        public static IRelationType EnsuredGetRelationType(string relationTypeAlias)
        {
            var relationType = ContextHelper.Services.RelationService.GetAllRelationTypes().FirstOrDefault(o => o.Alias == relationTypeAlias);

            if (relationType == null)
            {
                // The insert bypasses the relation service, so the type is looked up again; if
                // that lookup still misses, null is returned.
                AddRelationTypeToDatabase(relationTypeAlias);
                relationType = ContextHelper.Services.RelationService.GetAllRelationTypes().FirstOrDefault(o => o.Alias == relationTypeAlias);
            }
            return relationType;
        }

        private static void AddRelationTypeToDatabase(string relationTypeAlias)
        {
            var id = Guid.NewGuid().ToString().ToUpperInvariant();
            // New types are non-dual, use the Media object type for both parent and child, and use
            // the alias as the name too.
            string commandText = @"INSERT INTO umbracoRelationType (typeUniqueId, dual, parentObjectType, childObjectType, name, alias) VALUES(@0, 0, @1, @1, @2, @2)";
            ContextHelper.DataBase.Execute(commandText, id, global::Umbraco.Core.Constants.ObjectTypes.Media, relationTypeAlias);
        }
    }
}
