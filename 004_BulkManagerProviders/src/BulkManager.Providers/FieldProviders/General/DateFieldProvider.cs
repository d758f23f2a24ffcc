/*
 * Formats a stored date field as a short date string.
 */
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.General
{
    [FieldProvider(PropertyEditorAlias = "Umbraco.Date", Priority = FieldProviderPrio.Low)]
    public class DateFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            // Blank values are returned as they are, so no date conversion is tried on them.
            if (string.IsNullOrWhiteSpace(value.AsString()))
            {
                return value;
            }
            // ToShortDateString formats the date using the current culture.
            return value.ToDate().ToShortDateString();
        }
    }
}
