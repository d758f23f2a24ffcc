// Stand-in for Umbraco 7's IMemberService: members in umbracoNode, cmsContent, cmsMember, cmsPropertyData
// and cmsMember2MemberGroup.
using System;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IMemberService
    {
        IMember GetById(int id);
        void Save(IMember entity, bool raiseEvents);
        void Delete(IMember membershipUser);
        void AssignRoles(int[] memberIds, string[] roleNames);
        void DissociateRoles(int[] memberIds, string[] roleNames);
    }

    public class MemberService : RepositoryService, IMemberService
    {
        public MemberService(UmbracoDatabase database) : base(database)
        {
        }

        public IMember GetById(int id) { throw new NotImplementedException(); }
        public void Save(IMember entity, bool raiseEvents) { throw new NotImplementedException(); }
        public void Delete(IMember membershipUser) { throw new NotImplementedException(); }
        public void AssignRoles(int[] memberIds, string[] roleNames) { throw new NotImplementedException(); }
        public void DissociateRoles(int[] memberIds, string[] roleNames) { throw new NotImplementedException(); }
    }
}
