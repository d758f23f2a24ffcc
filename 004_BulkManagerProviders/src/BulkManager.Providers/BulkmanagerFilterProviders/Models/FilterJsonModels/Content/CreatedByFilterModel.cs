/*
 * Created-by dropdown model that applies only when SelectedItem is non-empty and not just
 * whitespace.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;

    public class CreatedByFilterModel : DropDownSelectorModel, IFilterItemModel
    {
        public bool IncludeInQuery => !string.IsNullOrWhiteSpace(this.SelectedItem);
    }
}
