/*
 * Email check that reuses the localized regex attribute with a fixed address pattern, so only the
 * label changes between uses.
 */
using BulkManager.Extensions.Helpers;

namespace BulkManager.UI.Attributes.ValidationAttributes
{
    public class LocalizedEmailAttribute: LocalizeRegularExpressionAttribute
    {

        public LocalizedEmailAttribute(string label) : base(@"[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+", label)
        {
        }
    }
}
