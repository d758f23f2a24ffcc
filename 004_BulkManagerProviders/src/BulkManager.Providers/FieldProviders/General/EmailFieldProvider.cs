/*
 * Renders an email value as a mailto link for display, with the address HTML-encoded once and used
 * as both target and text; export returns the raw value. Convert.ToString turns null into an empty
 * string.
 */
using System;
using System.Web;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.General
{
    [FieldProvider(PropertyEditorAlias = "__BulkManager.EmailAddress", Priority = FieldProviderPrio.Low)]
    public class EmailFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            if (fieldProviderOptions.RenderType == RenderType.Export)
            {
                return value;
            }
            string encoded = HttpUtility.HtmlEncode(Convert.ToString(value));
            return string.Format("<a href='mailto:{0}'>{0}</a>", encoded);
        }
    }
}
