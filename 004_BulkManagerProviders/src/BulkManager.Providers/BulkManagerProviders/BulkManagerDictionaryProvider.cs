/*
 * Builds and runs a parameterized SQL search over dictionary items, and supplies the filter
 * options and result columns for that search. Search collects select columns, left joins and WHERE
 * criteria in three separate builders, fills them through SetupQuery and the filter helpers,
 * formats them into Constants.MainQuery, appends the ordering and passes the SQL and its
 * parameters to the search repository. A single parameter list is shared by every SqlParser call
 * made while building one query. GetColumns and SetupQuery both read the language list from the
 * localization service, and each adds one entry per language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.DAL;
using BulkManager.Core.Helpers;
using BulkManager.Core.Info;
using BulkManager.Core.Models;
using BulkManager.Core.Repositories.Search;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkManagerFilterOptionProviders.Dictionary;
using BulkManager.Providers.BulkManagerFilterOptionProviders.General;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;
using BulkManager.Providers.Extensions;
using BulkManager.Extensions.Providers.Attributes;
using Umbraco.Core;

namespace BulkManager.Providers.BulkManagerProviders
{
    /// <summary>
    /// BulkManagerDictionaryProvider
    /// </summary>
    [BulkManagerProviderAttribute(Icon = "icon-book-alt-2", Id = "BulkManagerDictionaryProvider", SortOrder = 50)]
    public class BulkManagerDictionaryProvider : BulkManagerProvider
    {

       

        #region Constructor

        public BulkManagerDictionaryProvider()
        {

        }

        #endregion

        #region Methods


        /// <summary>
        /// Search for dictionary items
        /// </summary>
        public override DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection)
        {
            // Create sql query
            var sqlQuery = new StringBuilder();
            // Every filter helper receives this list and passes it to SqlParser, so the criteria
            // text and its parameters are built together for one query.
            var queryParameters = new List<DbParameter>();

            var selectColumns = new StringBuilder();
            var leftJoins = new StringBuilder();
            var umbracoQueryCriteria = new StringBuilder();

            // Get list of Languages
            var languages = ContextHelper.Services.LocalizationService.GetAllLanguages();

            // A null, empty or whitespace sort column falls back to "PropKey", so the query always
            // has a sort column.
            if (string.IsNullOrWhiteSpace(orderByColumn))
            {
                orderByColumn = "PropKey";
            }

            // Setup the query
            SetupQuery(languages, selectColumns, leftJoins);

            // Add the query filters
            this.AddSearchOnIdentifier(umbracoQueryCriteria);
            // The call with languages is the text-filter overload; the call without it is the
            // picker overload. Criteria are appended in this order: identifier, text group,
            // picker, then id filters.
            this.AddQueryFilters(queryFilters, umbracoQueryCriteria, queryParameters, languages);
            this.AddQueryFilters(queryFilters, umbracoQueryCriteria, queryParameters);
            this.AddNumberQueryFilters(queryFilters, umbracoQueryCriteria, queryParameters);


            // Setup the sql query
            sqlQuery.AppendFormat(Constants.MainQuery, selectColumns, leftJoins, umbracoQueryCriteria);
            // The ordering is appended after the formatted main query, so it comes last in the
            // SQL.
            AppendOrderBy(sqlQuery, orderByColumn, orderByDirection);

            return SingleTon<SearchRepository>.Instance.Search(sqlQuery, queryParameters, columns);
        }

        /// <summary>
        /// Adds one translation select column and one left join for each language, both keyed by
        /// language.Id. For example, three languages add three columns and three joins. With no
        /// languages, only the columns from the main query remain.
        /// </summary>
        private static void SetupQuery(IEnumerable<Umbraco.Core.Models.ILanguage> languages, StringBuilder selectColumns, StringBuilder leftJoins)
        {
            foreach (var language in languages)
            {
                selectColumns.AppendFormat(Constants.SelectQueryTranslation, language.Id, language.IsoCode);
                leftJoins.AppendFormat(Constants.FromQueryLeftJoin, language.Id);
            }
        }

        private void AddSearchOnIdentifier(StringBuilder umbracoQueryCriteria)
        {
            // Appended before any filter, so every later criterion follows this fragment.
            umbracoQueryCriteria.Append(Constants.WhereQueryIdentifier);
        }

        private void AddQueryFilters(List<BulkManagerFilterItem> queryFilters, StringBuilder queryfilter,
            List<DbParameter> parameters, IEnumerable<Umbraco.Core.Models.ILanguage> languages)
        {
            // When no text filter is selected, nothing is appended, including the opening and
            // closing group fragments.
            var filters = queryFilters.GetSelectedItems<TextFilterModel>();

            if (filters.Any())
            {
                queryfilter.Append(Constants.WhereQueryStart);

                foreach (var selectedTextFilter in filters)
                {
                    // Each text filter adds a condition on the key text. With SearchText set, it
                    // also adds one condition per language translation field. For example, one
                    // filter with SearchText and two languages makes three ParseTextCriteria
                    // calls, all inside one WhereQueryStart/WhereQueryEnd group.
                    queryfilter.Append(string.Format(Constants.WhereQueryPropKeyOr,
                            SqlParser.ParseTextCriteria(Constants.DictionaryKeyTextField,
                                selectedTextFilter.SelectedOperator, selectedTextFilter.Value.Text, parameters)));

                    // Search in translation
                    if (selectedTextFilter.Value.SearchText)
                    {
                        foreach (var language in languages)
                        {
                            queryfilter.Append(string.Format(Constants.WhereQueryPropKeyOr, SqlParser.ParseTextCriteria(
                                string.Format(Constants.DictionaryTranslationTextField, language.Id),
                                selectedTextFilter.SelectedOperator, selectedTextFilter.Value.Text, parameters)));
                        }
                    }
                }
                queryfilter.Append(Constants.WhereQueryEnd);
            }
        }

        private void AddQueryFilters(List<BulkManagerFilterItem> queryFilters, StringBuilder queryfilter,
            List<DbParameter> parameters)
        {

            // Only the first selected picker filter is used. Any further picker selections are
            // ignored.
            var pickerFilter = queryFilters.GetSelectedItems<PickerFilterModel>().FirstOrDefault();

            if (pickerFilter != null)
            {
                // A missing Id becomes 0 through GetValueOrDefault. If no dictionary item is
                // found, the null-conditional operator yields a null string, and that null is
                // passed on as the criterion value.
                var dictionaryUniqueId =
                    ContextHelper.Services.LocalizationService.GetDictionaryItemById(pickerFilter.Value.Id.GetValueOrDefault())?.Key
                        .ToString();

                queryfilter.Append(Constants.WhereQueryStart);

                queryfilter.Append(SqlParser.ParseTextCriteria(
                    Constants.DictionaryKeyUniqueIdField,
                    pickerFilter.SelectedOperator, dictionaryUniqueId, parameters));

                // When IncludeSelf is set, an OR condition on the parent unique id field is added,
                // with the same operator and value as the first condition.
                if (pickerFilter.Value.IncludeSelf)
                {
                    queryfilter.Append(string.Format(Constants.WhereQueryOr, SqlParser.ParseTextCriteria(
                     Constants.DictionaryKeyParentUniqueIdField,
                     pickerFilter.SelectedOperator, dictionaryUniqueId, parameters)));
                }

                // The picker group closes with WhereQueryPickerEnd rather than the WhereQueryEnd
                // used by the text group.
                queryfilter.Append(Constants.WhereQueryPickerEnd);
            }

        }

        private void AddNumberQueryFilters(IEnumerable<BulkManagerFilterItem> queryFilters, StringBuilder queryfilter, List<DbParameter> parameters)
        {
            // Only filter items whose Alias equals the id filter alias are read as numeric
            // filters.
            var filters = queryFilters.Where(x => x.Alias.Equals(Constants.FilterProviders.AliasId)).GetSelectedItems<NumericFilterModel>();

            foreach (var idFilter in filters)
            {
                // Filters without IncludeInQuery are skipped. Each remaining filter adds its own
                // WhereQueryAnd condition, so several id filters must all match.
                if (idFilter.Value.IncludeInQuery)
                {
                    queryfilter.Append(string.Format(Constants.WhereQueryAnd,
                        SqlParser.ParseIntCriteria(Constants.DictionaryKeyId,
                        idFilter.SelectedOperator, idFilter.Value.NumberSearch, parameters)));
                }

            }
        }

        /// <summary>
        /// Gets the filter options.
        /// </summary>
        public override List<BulkManagerFilterOption> FilterOptions()
        {
            // Offers three filters: a dictionary picker, a text filter and an id filter. These
            // match the picker, text and id handling in Search.
            return GenerateFilterOptions(new BulkManagerFilterOption[] {
                new DictionaryPickerOptionProvider(),
                new TextFilterOptionProvider(),
                new IdOptionProvider()
            });

        }

        public override List<ColumnInfo> GetColumns()
        {
            var standardColumns = new List<ColumnInfo>
            {
                new ColumnInfo
                {
                    // The id column is marked as the primary key but is not selected by default.
                    // Key and unique id are selected by default.
                    Alias = Constants.DictionaryKeyIdAlias,
                    Name = Constants.DictionaryKeyIdName,
                    PropertyTypeAlias = Constants.DictionaryKeyId,
                    DBType = DBType.DataInt,
                    Selected = false,
                    IsPrimaryKey = true
                },

                new ColumnInfo
                {
                    Alias = Constants.DictionaryKeyKeyAlias,
                    Name = Constants.DictionaryKeyKeyName,
                    PropertyTypeAlias = Constants.DictionaryKeyKey,
                    DBType = DBType.DataNvarchar,
                    Selected = true,
                    DisplayType = Constants.DisplayTypeBold
                },

                new ColumnInfo
                {
                    Alias = Constants.DictionaryKeyUniqueIdAlias,
                    Name = Constants.DictionaryKeyUniqueIdName,
                    PropertyTypeAlias = Constants.DictionaryKeyUniqueId,
                    DBType = DBType.DataNvarchar,
                    Selected = true
                }
            };

            // Language columns come after the three standard columns, in the order GetAllLanguages
            // returns them.
            var languages = ContextHelper.Services.LocalizationService.GetAllLanguages();

            foreach (var language in languages)
            {
                // Each language column uses its ISO code as both alias and name, and they all
                // share one PropertyTypeAlias. SetupQuery also formats its select columns with
                // each language's ISO code.
                standardColumns.Add(new ColumnInfo
                {
                    Alias = language.IsoCode,
                    Name = language.IsoCode,
                    PropertyTypeAlias = Constants.DictionaryLanguageIdentifier,
                    DBType = DBType.DataNvarchar,
                    Selected = true
                });
            }

            return standardColumns;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The display name comes from the localization helper rather than a fixed string.
        /// </summary>
        public override string Name => TranslationHelper.Localize("BulkmanagerDictionary_translateMe");

        /// <summary>
        /// The provider reports itself as unsupported while the product license is a trial.
        /// </summary>
        public override bool IsSupported => !Core.ProductLicense.Instance.IsTrial();

        #endregion
    }
}
