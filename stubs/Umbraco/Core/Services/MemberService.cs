// Stand-in for Umbraco 7's IMemberService: members in umbracoNode, cmsContent, cmsMember, cmsPropertyData
// and cmsMember2MemberGroup.
using System;
using System.Collections.Generic;
using System.Linq;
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
        IEnumerable<string> GetAllRoles(string username);
    }

    public class MemberService : RepositoryService, IMemberService
    {
        public MemberService(UmbracoDatabase database) : base(database)
        {
        }

        /// <summary>The member with its values of the newest version, or null.</summary>
        public IMember GetById(int id)
        {
            var row = Database.Fetch<MemberRow>(
                "SELECT " + NodeStore.Columns + @", n.text AS Name, n.createDate AS UpdateDate, m.LoginName AS Username, m.Email AS Email, m.Password AS Password
                  FROM umbracoNode n INNER JOIN cmsContent c ON c.nodeId = n.id INNER JOIN cmsMember m ON m.nodeId = n.id
                  WHERE n.id = @0 AND n.nodeObjectType = @1", id, Constants.ObjectTypes.Member).FirstOrDefault();
            if (row == null) return null;
            var type = ContentTypeLoader.Load<MemberType>(Database, Constants.ObjectTypes.MemberType, new[] { row.ContentTypeId }).Single();
            var member = new Member(type) { Username = row.Username, Email = row.Email, RawPasswordValue = row.Password };
            NodeStore.Fill(member, row);
            var version = NewestVersion(id);
            if (version.HasValue) PropertyStore.Load(Database, member, version.Value);
            return member;
        }

        /// <summary>Stores name, login, e-mail and the property values in the member's newest version (members keep one).</summary>
        public void Save(IMember entity, bool raiseEvents)
        {
            // raiseEvents is ignored, so no Saving or Saved events fire. An entity with no
            // umbracoNode row is not inserted, and the password is not written, whereas Umbraco
            // inserts new members and stores a changed raw password.
            var version = NewestVersion(entity.Id);
            if (!version.HasValue)
            {
                version = Guid.NewGuid();
                Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", entity.Id, NodeStore.Key(version.Value), DateTime.Now);
            }
            Database.Execute("UPDATE umbracoNode SET text = @0 WHERE id = @1", entity.Name, entity.Id);
            Database.Execute("UPDATE cmsMember SET LoginName = @0, Email = @1 WHERE nodeId = @2", entity.Username, entity.Email, entity.Id);
            PropertyStore.Save(Database, entity, version.Value);
        }

        public void Delete(IMember membershipUser)
        {
            Database.Execute("DELETE FROM cmsMember2MemberGroup WHERE Member = @0", membershipUser.Id);
            NodeStore.Delete(Database, membershipUser.Id, "cmsMember");
        }

        /// <summary>Puts the members in the member groups of these names (groups that do not exist are skipped).</summary>
        public void AssignRoles(int[] memberIds, string[] roleNames)
        {
            var groups = GroupIds(roleNames);
            foreach (var memberId in memberIds)
            {
                foreach (var groupId in groups)
                {
                    Database.Execute(
                        "INSERT INTO cmsMember2MemberGroup (Member, MemberGroup) SELECT @0, @1 WHERE NOT EXISTS (SELECT 1 FROM cmsMember2MemberGroup WHERE Member = @0 AND MemberGroup = @1)",
                        memberId, groupId);
                }
            }
        }

        public void DissociateRoles(int[] memberIds, string[] roleNames)
        {
            var groups = GroupIds(roleNames);
            if (memberIds.Length == 0 || groups.Count == 0) return;
            Database.Execute("DELETE FROM cmsMember2MemberGroup WHERE Member IN (@0) AND MemberGroup IN (@1)", memberIds, groups);
        }

        /// <summary>The names of the member groups of the member with this login.</summary>
        public IEnumerable<string> GetAllRoles(string username)
        {
            return Database.Fetch<string>(
                @"SELECT g.text FROM cmsMember m INNER JOIN cmsMember2MemberGroup mg ON mg.Member = m.nodeId
                  INNER JOIN umbracoNode g ON g.id = mg.MemberGroup WHERE m.LoginName = @0 ORDER BY g.text", username);
        }

        private List<int> GroupIds(string[] names)
        {
            if (names == null || names.Length == 0) return new List<int>();
            return Database.Fetch<int>("SELECT id FROM umbracoNode WHERE nodeObjectType = @0 AND text IN (@1)", Constants.ObjectTypes.MemberGroup, names);
        }

        private Guid? NewestVersion(int id)
        {
            return Database.Fetch<Guid>("SELECT VersionId FROM cmsContentVersion WHERE ContentId = @0 ORDER BY VersionDate DESC, id DESC", id)
                .Select(v => (Guid?)v).FirstOrDefault();
        }

        private class MemberRow : NodeRow
        {
            public string Username { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
        }
    }
}
