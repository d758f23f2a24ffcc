/*
 * Answers single-value questions about Umbraco nodes, dictionary items and member groups, each
 * through a parameterized scalar query on ContextHelper.DataBase. Existence checks count matching
 * rows and compare the count with zero, so a missing id returns false. GetPublishStateDescription
 * combines up to two queries on cmsDocument into a localized status text.
 */
using System;
using BulkManager.Core.BaseTypes;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using Umbraco.Core;

namespace BulkManager.Core.Repositories.Nodes
{
    public class NodeRepository : SingleTon<NodeRepository>, INodeRepository
    {
        public NodeRepository()
        {
        }

        public bool NodeExists(int nodeId)
        {
            return ContextHelper.DataBase.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE id=@0", new object[] { nodeId }) > 0;
        }

        public bool DictionaryExists(int dictionaryId)
        {
            return ContextHelper.DataBase.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsDictionary WHERE pk=@0", new object[] { dictionaryId }) > 0;
        }

        public int MemberGroupCount(int memberGroupId)
        {
            // Counts the member links to the group, so an unused or unknown group gives 0.
            return ContextHelper.DataBase.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsMember2MemberGroup WHERE MemberGroup=@0", new object[] { memberGroupId });
        }

        public string GetPathByNodeId(int nodeId)
        {
            return ContextHelper.DataBase.ExecuteScalar<string>("SELECT [path] FROM umbracoNode WHERE id=@0", new object[] { nodeId }).AsString();
        }

        public string GetNodeName(int nodeId)
        {
            return ContextHelper.DataBase.ExecuteScalar<string>("SELECT [text] FROM umbracoNode WHERE id=@0", new object[] { nodeId }).AsString();
        }

        public NodeTypeInfo GetNodeType(int nodeId)
        {
            // The object type Guid is compared as text, ignoring case, with the Document and Media
            // constants; anything else, such as a member, maps to UnKnown.
            string nodeType = ContextHelper.DataBase.ExecuteScalar<Guid?>("SELECT nodeObjectType FROM umbracoNode WHERE id=@0", new object[] { nodeId }).AsString();
            if (nodeType.Equals(global::Umbraco.Core.Constants.ObjectTypes.Document, StringComparison.InvariantCultureIgnoreCase)) { return NodeTypeInfo.Content; }
            if (nodeType.Equals(global::Umbraco.Core.Constants.ObjectTypes.Media, StringComparison.InvariantCultureIgnoreCase)) { return NodeTypeInfo.Media; }
            if (nodeType.Equals(global::Umbraco.Core.Constants.ObjectTypes.Document, StringComparison.InvariantCultureIgnoreCase)) { return NodeTypeInfo.Content; }

            return NodeTypeInfo.UnKnown;
        }

        public string GetPublishStateDescription(int nodeId)
        {
            // Decided in order: a published newest version means published; otherwise, when the
            // second query yields false, the node is unpublished; every other case is reported as
            // having pending changes.
            if (ContextHelper.DataBase.ExecuteScalar<bool>("SELECT published FROM cmsDocument WHERE nodeId=@0 AND newest=1", new object[] { nodeId })) { return TranslationHelper.Localize("progress/published"); }
            if (!ContextHelper.DataBase.ExecuteScalar<bool>("SELECT COUNT(*) FROM cmsDocument WHERE nodeId=@0 AND published=1", new object[] { nodeId })) { return TranslationHelper.Localize("progress/unpublished"); }
            return TranslationHelper.Localize("progress/hasPendingChanges");
        }
    }
}
