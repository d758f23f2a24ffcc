/*
 * Dialog model for deleting dictionary items; it adds no fields to the base page data.
 */
using BulkManager.UI.Model;

namespace BulkManager.Providers.BulkActionProviders.Dictionary.DeleteDictionary
{
    public class DeleteDictionaryDialogModel : DialogPageModel
    {
        public DeleteDictionaryDialogModel()
        {

        }
    }
}
