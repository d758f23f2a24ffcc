/*
 * Turns a stored multi-choice value into text. It reads the value as a list of integer prevalue
 * ids, looks up each id through PrevalueHelper, and joins the results with ToCsv.
 */
using System.Linq;
using BulkManager.Core.Helpers.UmbracoHelpers;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.Content
{
    /// <summary>
    /// Eight registrations at low priority map the same class to dropdown, checkbox list and
    /// publishing-key editors, some of them given as GUID aliases.
    /// </summary>
    [FieldProvider(PropertyEditorAlias = "Umbraco.DropDownMultiple", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "928639ed-9c73-4028-920c-1e55dbb68783", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.CheckBoxList", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.DropdownlistPublishingKeys", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "b4471851-82b6-4c75-afa4-39fa9c6a75e9", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.DropDown", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "a74ea9c9-8e18-4d2a-8cf6-73c6206c5da6", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.DropdownlistMultiplePublishKeys", Priority = FieldProviderPrio.Low)]
    public class CheckBoxListFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            // Lookup results keep the order of the ids. For input "3,7", the prevalue for 3 comes
            // first and the prevalue for 7 second.
            return value.AsString()
                .ToIntegerList()
                .Select(preValueId => PrevalueHelper.GetPreValue(preValueId))
                .ToList()
                .ToCsv();
        }
    }
}
