/*
 * Turns a stored GUID into a document Udi and renders it as an HTML link whose href and text are
 * both the Udi, or as the plain Udi string for export.
 */
using System;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using Umbraco.Core;

namespace BulkManager.Providers.FieldProviders.Content
{
    [FieldProvider(PropertyEditorAlias = "__BulkManager.ContentUdi", Priority = FieldProviderPrio.Low)]
    public class ContentUdiFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            // Guid.Parse throws on text that is not a GUID, and it runs before the export check,
            // so both modes fail alike.
            Udi udi = Udi.Create(Constants.UdiEntityType.Document, Guid.Parse(value.AsString()));
            if (fieldProviderOptions.RenderType != RenderType.Export)
            {
                return string.Format("<a href=\"{0}\">{1}</a>", udi, udi);
            }
            return udi.AsString();
        }
    }
}
