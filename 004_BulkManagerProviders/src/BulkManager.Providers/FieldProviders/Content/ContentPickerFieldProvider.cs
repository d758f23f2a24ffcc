/*
 * Renders a stored content picker value as HTML links. It produces one link per parsed integer id,
 * joined by ", ".
 */
using System.Collections.Generic;
using System.Text;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.Helpers;

namespace BulkManager.Providers.FieldProviders.Content
{
    [FieldProvider(PropertyEditorAlias = "Umbraco.ContentPickerAlias", Priority = FieldProviderPrio.Low)]
    public class ContentPickerFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            List<int> ids = value.AsString().ToIntegerList();
            var builder = new StringBuilder();
            // When no ids parse, the original value is returned unchanged rather than as an empty
            // string.
            if (ids.Count > 0)
            {
                foreach (int contentId in ids)
                {
                    // The separator goes only before the second and later links. For ids [5, 9],
                    // the result is link(5) + ", " + link(9).
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }
                    builder.Append(FieldRenderHelper.RenderContentLinkHtml(contentId));
                }
                value = builder.ToString();
            }
            return value;
        }
    }
}
