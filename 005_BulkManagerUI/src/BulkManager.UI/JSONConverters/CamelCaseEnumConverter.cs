/*
 * Enum-to-string JSON converter that writes enum names in camel case, so Media becomes "media".
 */
using Newtonsoft.Json.Converters;

namespace BulkManager.UI.JSONConverters
{
    public class CamelCaseEnumConverter : StringEnumConverter
    {
        public CamelCaseEnumConverter()
        {
            CamelCaseText = true;
        }
    }
}
