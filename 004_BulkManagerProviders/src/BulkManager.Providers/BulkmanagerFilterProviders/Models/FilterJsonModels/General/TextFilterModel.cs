/*
 * Holds a search string and a flag, each bound to its own JSON key, and decides whether to include
 * it in a query from the string alone through the MeetsMiniumLength extension.
 */
using BulkManager.Core.Extensions;
using BulkManager.Extensions.Providers.Filter;
using Newtonsoft.Json;

namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General
{
    public class TextFilterModel : IFilterItemModel
    {
        #region Private Fields

        private string _text;
        private bool _searchText;

        #endregion
        #region Public Constructors

        public TextFilterModel()
        {
        }

        #endregion
        #region Public Properties

        [JsonProperty("text")]
        public string Text
        {
            get => _text;
            set => _text = value;
        }
        [JsonProperty("searchText")]
        public bool SearchText
        {
            get => _searchText;
            set => _searchText = value;
        }

        /// <summary>
        /// SearchText is not read here, so text that passes the length check is included even when
        /// SearchText is false.
        /// </summary>
        public bool IncludeInQuery => Text.MeetsMiniumLength();

        #endregion
    }
}
