// Stand-in for Umbraco 7's IMemberTypeService and IMemberGroupService: member types (umbracoNode,
// cmsContentType, cmsPropertyType) and member groups (umbracoNode).
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IMemberTypeService
    {
        IEnumerable<IMemberType> GetAll(params int[] ids);
    }

    public interface IMemberGroupService
    {
        IEnumerable<IMemberGroup> GetAll();
    }

    public class MemberTypeService : RepositoryService, IMemberTypeService
    {
        public MemberTypeService(UmbracoDatabase database) : base(database)
        {
        }

        public IEnumerable<IMemberType> GetAll(params int[] ids)
        {
            return ContentTypeLoader.Load<MemberType>(Database, Constants.ObjectTypes.MemberType, ids).ToList();
        }
    }

    public class MemberGroupService : RepositoryService, IMemberGroupService
    {
        public MemberGroupService(UmbracoDatabase database) : base(database)
        {
        }

        public IEnumerable<IMemberGroup> GetAll()
        {
            // Only Id and Name are read, so the other member group fields keep their defaults.
            // Umbraco 7 also fills fields such as the key, creator and create date from the node
            // row.
            return Database.Fetch<MemberGroup>("SELECT id AS Id, text AS Name FROM umbracoNode WHERE nodeObjectType = @0 ORDER BY text", Constants.ObjectTypes.MemberGroup);
        }
    }
}
