/*
 * Holds the state of the change-document-type dialog and decides which of its editor fields are
 * drawn. Three plain values (whether several source types were selected, and the source and target
 * type aliases) are serialized under camelCase JSON names and carry no editor attribute. The
 * target type dropdown, the template dropdown and the property mapping each carry a
 * BulkManagerEditorField attribute that ties them to an alias, a translation key and an editor.
 * RenderField reads MultipleSourceDoctypes and the target dropdown's selection to decide which of
 * those aliases to show.
 */
using BulkManager.Extensions.Model;
using BulkManager.UI.Attributes;
using BulkManager.UI.Config;
using BulkManager.UI.Model;
using Newtonsoft.Json;

namespace BulkManager.Providers.BulkActionProviders.Content.ChangeContentType
{
    public class ChangeDoctypeDialogModel : DialogPageModel
    {
        private bool _multipleSourceDoctypes;        
        private string _sourceDocumentTypeAlias;
        private string _targetDocumentTypeAlias;
        private DropDownSelectorModel _targetDoctype;
        private DropDownSelectorModel _templates;
        private FieldMapping _fieldMapping;

        /// <summary>
        /// Both dropdowns are created up front because RenderField reads TargetDoctype.SelectedItem
        /// directly; FieldMapping stays null until it is assigned.
        /// </summary>
        public ChangeDoctypeDialogModel()
        {
            TargetDoctype = new DropDownSelectorModel();
            Templates = new DropDownSelectorModel();
        }

        [JsonProperty("multipleSourceDoctypes")]
        public bool MultipleSourceDoctypes
        {
            get { return _multipleSourceDoctypes; }
            set { _multipleSourceDoctypes = value; }
        }

        [JsonProperty("sourceDocumentTypeAlias")]
        public string SourceDocumentTypeAlias
        {
            get { return _sourceDocumentTypeAlias; }
            set { _sourceDocumentTypeAlias = value; }
        }

        [JsonProperty("targetDocumentTypeAlias")]
        public string TargetDocumentTypeAlias
        {
            get { return _targetDocumentTypeAlias; }
            set { _targetDocumentTypeAlias = value; }
        }

        /// <summary>
        /// The alias documentType must match the literal in RenderField exactly, since that
        /// comparison is ordinal and case-sensitive; otherwise the dropdown is hidden before a
        /// target is picked.
        /// </summary>
        [BulkManagerEditorField(Alias = "documentType", NameKey = "bulkManagerActionChangeDoctype/documentType", PropertyEditorAlias = "BulkManager.DropDown", FieldConfiguration = typeof(UpdateUIFieldConfiguration))]
        public DropDownSelectorModel TargetDoctype
        {
            get { return _targetDoctype; }
            set { _targetDoctype = value; }
        }

        [BulkManagerEditorField(Alias = "templates", NameKey = "bulkManagerActionChangeDoctype/selectTemplate", PropertyEditorAlias = "BulkManager.DropDown")]
        public DropDownSelectorModel Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }

        [BulkManagerEditorField(Alias = "fieldMapping", NameKey = "bulkManagerActionChangeDoctype/mapProperties", PropertyEditorAlias = "BulkManager.FieldMapping")]
        public FieldMapping FieldMapping
        {
            get { return _fieldMapping; }
            set { _fieldMapping = value; }
        }

        /// <summary>
        /// Example: with MultipleSourceDoctypes true, every alias returns false, documentType
        /// included. With no target chosen (SelectedItem null or whitespace), documentType returns
        /// true while templates and fieldMapping return false. Once a target is selected, all three
        /// render.
        /// </summary>
        public override bool RenderField(string alias)
        {
            //hide all other controls if multiple source doctypes are selected
            if (MultipleSourceDoctypes) 
                return false;

            //if doctype is not yet selected, only show options control
            if (string.IsNullOrWhiteSpace(TargetDoctype.SelectedItem) && !alias.Equals("documentType")) 
                return false;

            return true;
        }
    }
}
