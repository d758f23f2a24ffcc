/*
 * Registers a field converter for Umbraco.Date and Umbraco.DateTime properties in both directions;
 * Parse hands back the incoming value unchanged and ignores the property and option arguments.
 */
using BulkManager.Extensions.Providers.FieldConverter;

namespace BulkManager.Providers.BulkActionProviders.Content.ChangeContentType.FieldConverters
{
    [FieldConverter(TargetPropertyEditorAlias = "Umbraco.Date", SourcePropertyEditorAlias = "Umbraco.DateTime")]
    [FieldConverter(TargetPropertyEditorAlias = "Umbraco.DateTime", SourcePropertyEditorAlias = "Umbraco.Date")]
    public class DateConverter : IFieldConverter
    {
        public DateConverter()
        {
        }

        public object Parse(object value, PropertyInfo sourceProperty, PropertyInfo targetProperty, FieldConverterOptions fieldConverterOptions)
        {
            return value;
        }
    }
}
