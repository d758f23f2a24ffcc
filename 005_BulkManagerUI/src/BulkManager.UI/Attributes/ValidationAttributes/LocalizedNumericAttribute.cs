/*
 * Validation attribute for digits only; passes the pattern "[0-9]*" and the label key to its
 * regular-expression base.
 */
using BulkManager.Extensions.Helpers;

namespace BulkManager.UI.Attributes.ValidationAttributes
{
    public class LocalizedNumericAttribute: LocalizeRegularExpressionAttribute
    {
        public LocalizedNumericAttribute(string label) : base("[0-9]*", label)
        {
            
        }
    }
}
