/*
 * Dialog model for unpublishing; it adds no fields of its own to the base page data.
 */
using BulkManager.UI.Model;

namespace BulkManager.Providers.BulkActionProviders.Content.UnpublishContent
{
    public class UnpublishDialogModel : DialogPageModel
    {
        public UnpublishDialogModel()
        {

        }


    }
}
