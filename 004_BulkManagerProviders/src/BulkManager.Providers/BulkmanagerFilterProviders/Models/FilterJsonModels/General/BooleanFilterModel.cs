/*
 * Carries one boolean filter flag read from the JSON key booleanSearch, and always reports itself
 * as included.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General
{
    using BulkManager.Extensions.Providers.Filter;

    using Newtonsoft.Json;

    public class BooleanFilterModel : IFilterItemModel
    {
        #region Public Properties

        [JsonProperty("booleanSearch")]
        public bool BooleanSearch { get; set; }

        /// <summary>
        /// This has no setter, so JSON input can never set it to false.
        /// </summary>
        public bool IncludeInQuery => true;

        #endregion
    }
}
