/*
 * Shows a true/false field as a localized label.
 */
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.General
{
    [FieldProvider(PropertyEditorAlias = "Umbraco.TrueFalse", Priority = FieldProviderPrio.Low)]
    public class BooleanFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            // Only the exact string "1" counts as true. Any other value, including "", "0" or
            // "true", gets the false label.
            if (!value.AsString().Equals("1"))
            {
                return TranslationHelper.Localize("bulkManager.checkbox.false");
            }
            return TranslationHelper.Localize("bulkManager.checkbox.true");
        }
    }
}
