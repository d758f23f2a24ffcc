/*
 * Template dropdown model that joins the query only when SelectedItem has non-whitespace text, as
 * the created-by model does.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;

    public class TemplateFilterModel : DropDownSelectorModel, IFilterItemModel
    {
        #region Public Properties

        public bool IncludeInQuery => !string.IsNullOrWhiteSpace(this.SelectedItem);
      #endregion
    }
}
