/*
 * Holds the string aliases that pick a field's editor. PropertyEditorService compares the
 * BulkManager.* aliases to choose a plugin view. It also looks up any alias, including the
 * Umbraco.* ones, in Umbraco's property editor resolver to get a fallback view and default
 * prevalues.
 */
namespace BulkManager.UI
{
    public class Constants
    {
        public static class UIFields
        {
            public const string CustomField = "BulkManager.Custom";

            /// <summary>
            /// Each of these seven aliases maps to its own view under
            /// /app_plugins/bulkmanager/fields in SetUmbPropertyCollection, and that view overrides
            /// any View set on the attribute.
            /// </summary>
            public const string BulkManagerDropDownField = "BulkManager.DropDown";
            public const string BulkManagerBooleanCheckBoxField = "BulkManager.BooleanCheckBox";
            public const string BulkManagerCheckBoxField = "BulkManager.CheckBox";
            public const string BulkManagerNumericField = "BulkManager.Numeric";
            public const string BulkManagerPickerField = "BulkManager.Picker";
            public const string BulkManagerFieldMappingField = "BulkManager.FieldMapping";
            public const string BulkManagerFilterField = "BulkManager.Filter";

            /// <summary>
            /// A field using one of these aliases gets its view from the resolved Umbraco editor,
            /// unless its attribute sets View.
            /// </summary>
            public const string UmbracoTextField = "Umbraco.Textbox";
            public const string UmbracoLabelField = "Umbraco.NoEdit";
            public const string UmbracoTextAreaField = "Umbraco.TextboxMultiple";
            public const string UmbracoContentPicker = "Umbraco.ContentPickerAlias";
            public const string UmbracoCheckBox = "Umbraco.TrueFalse";
            public const string UmbracoCheckBoxList = "Umbraco.CheckBoxList";
            public const string UmbracoRadioList = "Umbraco.RadioButtonList";
            public const string UploadField = "Umbraco.UploadField";
        }
    }
}
