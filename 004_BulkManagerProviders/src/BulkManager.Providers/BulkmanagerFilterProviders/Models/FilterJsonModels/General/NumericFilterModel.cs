/*
 * Holds one integer read from the JSON key "numberSearch" and reports whether that value should
 * take part in a query.
 */
using BulkManager.Extensions.Providers.Filter;
using Newtonsoft.Json;

namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General
{
    public class NumericFilterModel : IFilterItemModel
    {
        #region Private Fields

        private int _numberSearch;

        #endregion
        #region Public Constructors

        public NumericFilterModel()
        {
        }

        #endregion
        #region Public Properties

        [JsonProperty("numberSearch")]
        public int NumberSearch
        {
            get => _numberSearch;
            set => _numberSearch = value;
        }

        /// <summary>
        /// Only values above zero count, so the default of 0 after construction and any negative
        /// number keep this filter out of the query.
        /// </summary>
        public bool IncludeInQuery => NumberSearch > 0;

        #endregion
    }
}
