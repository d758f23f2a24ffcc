/*
 * Turns a stored multi-node tree picker value into HTML. Parse reads the value either as XML or as
 * plain text into a list of integer ids. It then asks the shared node repository for each id's
 * type and appends a content link or media markup for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Helpers;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.Helpers;

namespace BulkManager.Providers.FieldProviders.General
{
    [FieldProvider(PropertyEditorAlias = "Umbraco.MultiNodeTreePicker", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "7e062c13-7c41-4ad9-b389-41d88aeef87c", Priority = FieldProviderPrio.Low)]
    public class MNTPFieldProvider : IFieldProvider
    {
        /// <inheritdoc />
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            var sb = new StringBuilder();
            var strValue = value.AsString();
            var ids = new List<int>();

            // Empty or whitespace input leaves the id list empty, so Parse returns an empty
            // string.
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                if (XmlHelper.IsXmlString(strValue))
                {
                    ids = GetNodeIdsFromXml(strValue);
                }
                else
                {
                    ids = GetNodeIdsFromString(strValue);
                }
            }

            foreach (var nodeId in ids)
            {
                var nodeType = SingleTon<NodeRepository>.Instance.GetNodeType(nodeId);

                if (nodeType == NodeTypeInfo.Content)
                {
                    sb.Append(FieldRenderHelper.RenderContentLinkHtml(nodeId));
                }

                if (nodeType == NodeTypeInfo.Media)
                {
                    sb.Append(FieldRenderHelper.RenderMediaHtml(nodeId));
                }

                // The break is added after every id once anything has been written, so the output
                // ends with a break. For example, ids 10 (content) and 11 (media) give link,
                // break, media, break.
                if (sb.Length > 0)
                {
                    sb.Append($"{Environment.NewLine}<br />");
                }
            }

            return sb.ToString();
        }

        public List<int> GetNodeIdsFromString(string value)
        {
            return value.ToIntegerList();
        }

        public List<int> GetNodeIdsFromXml(string value)
        {
            var xml = new XmlDocument();
            // Malformed XML makes LoadXml throw an XmlException, which is not caught here.
            xml.LoadXml(value);

            // Only nodeId elements that are children of a MultiNodePicker element, at any depth,
            // are read.
            return xml.SelectNodes("//MultiNodePicker/nodeId").Cast<XmlElement>().Select(o => o.InnerText.ToInt()).ToList();
        }
    }
}
