/*
 * Holds the two checkbox choices of the publish dialog, each bound to an editor field through its
 * alias, and decides which of those fields the dialog renders.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Config;
using BulkManager.UI.Model;

namespace BulkManager.Providers.BulkActionProviders.Content.PublishContent
{

    public class PublishDialogModel : DialogPageModel
    {
        public PublishDialogModel()
        {
        }

        [BulkManagerEditorField(Alias = "includeChildren", FieldConfiguration = typeof(UpdateUIFieldConfiguration), PropertyEditorAlias = "BulkManager.BooleanCheckBox", NameKey = "bulkManagerActionPublish/includeChildren")]
        public bool IncludeChildren
        {
            get
            {
                return includeChildren;
            }
            set
            {
                includeChildren = value;
            }
        }

        [BulkManagerEditorField(Alias = "includeUnpublished", PropertyEditorAlias = "BulkManager.BooleanCheckBox", NameKey = "bulkManagerActionPublish/includeUnPublished")]
        public bool IncludeUnpublished
        {
            get
            {
                return includeUnpublished;
            }
            set
            {
                includeUnpublished = value;
            }
        }

        /// <summary>
        /// Returns false for includeUnpublished while IncludeChildren is false, which hides that
        /// checkbox until children are included. Every other alias, unknown ones included, returns
        /// true.
        /// </summary>
        public override bool RenderField(string alias)
        {
            if (alias == "includeUnpublished")
            {
                return this.IncludeChildren;
            }
            return true;
        }

        private bool includeChildren;
        private bool includeUnpublished;
    }
}
