/*
 * Seeds member types, groups and members. MemberType gives every member type the approved and
 * locked-out properties on a shared true/false data type and lists its property types in
 * cmsMemberType. Member then writes the node, cmsContent, cmsMember, one version and its values,
 * with both flags as 1 or 0, and links the member to its groups. A member's values may only use
 * aliases of its member type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core;

namespace BulkManager.Tests
{
    public partial class Seed
    {
        /// <summary>
        /// Aliases shared by MemberType, which defines these two properties, and Member, which
        /// always fills them.
        /// </summary>
        public const string Approved = "umbracoMemberApproved";
        public const string LockedOut = "umbracoMemberLockedOut";

        /// <summary>A member type with Umbraco's approved and locked-out properties (true/false, stored as Integer) and the given others.</summary>
        public int MemberType(string alias, string name, params Tuple<string, string, int>[] properties)
        {
            var trueFalse = Database.ExecuteScalar<int>("SELECT nodeId FROM cmsDataType WHERE propertyEditorAlias = 'Umbraco.TrueFalse'");
            // A zero result means no true/false data type exists yet, so the first call creates
            // one and later calls reuse it.
            if (trueFalse == 0)
            {
                trueFalse = DataType("Umbraco.TrueFalse", "Integer");
            }

            // The two flag properties come first, so they take sort orders 0 and 1 and the given
            // properties follow from 2.
            var id = ContentType(Constants.ObjectTypes.MemberType, alias, name,
                new[] { Tuple.Create(Approved, "Is Approved", trueFalse), Tuple.Create(LockedOut, "Is Locked Out", trueFalse) }.Concat(properties).ToArray());
            // Copies every property type of the new type, the two flags included, into
            // cmsMemberType with one insert-select.
            Database.Execute("INSERT INTO cmsMemberType (NodeId, propertytypeId) SELECT contentTypeId, id FROM cmsPropertyType WHERE contentTypeId = @0", id);
            return id;
        }

        public int MemberGroup(string name)
        {
            return Node(Constants.ObjectTypes.MemberGroup, -1, name);
        }

        /// <summary>A member (e-mail login@example.org) with its one version, its flags and values, in the given groups.</summary>
        public int Member(int memberTypeId, string name, string login, bool approved = true, bool lockedOut = false, int userId = 0,
            DateTime? createDate = null, IDictionary<string, object> values = null, params int[] groups)
        {
            var id = Node(Constants.ObjectTypes.Member, -1, name, userId, createDate);
            Database.Execute("INSERT INTO cmsContent (nodeId, contentType) VALUES (@0, @1)", id, memberTypeId);
            Database.Execute("INSERT INTO cmsMember (nodeId, Email, LoginName, Password) VALUES (@0, @1, @2, 'hash')", id, login + "@example.org", login);
            var version = Guid.NewGuid().ToString().ToUpperInvariant();
            Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", id, version, createDate ?? Day);
            // Copies the caller's values so that dictionary is not changed; adding the flags
            // throws if the values already hold either flag alias.
            var all = new Dictionary<string, object>(values ?? new Dictionary<string, object>()) { { Approved, approved ? 1 : 0 }, { LockedOut, lockedOut ? 1 : 0 } };
            PropertyValues(id, memberTypeId, version, all);
            foreach (var group in groups)
            {
                Database.Execute("INSERT INTO cmsMember2MemberGroup (Member, MemberGroup) VALUES (@0, @1)", id, group);
            }

            return id;
        }
    }
}
