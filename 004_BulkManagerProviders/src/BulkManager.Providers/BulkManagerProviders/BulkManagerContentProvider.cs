using BulkManager.Core.BaseTypes;
using BulkManager.Core.DAL;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers;
using BulkManager.Core.Info;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Core.Repositories.Search;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using BulkManager.Core.Models;
using BulkManager.Providers.Extensions;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;
using BulkManager.Providers.BulkManagerFilterOptionProviders.Content;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Providers.BulkManagerFilterOptionProviders.General;

namespace BulkManager.Providers.BulkManagerProviders
{
    /// <summary>
    /// Generic content provider that can search 
    /// </summary>
    [BulkManagerProvider(Id = "BulkManagerContentProvider", SortOrder = 10, Icon = "icon-document")]
    public class BulkManagerContentProvider : BulkManagerProvider

    {
        /// <summary>
        /// Loads one column per distinct combination of property alias, editor, database type and
        /// name, for property types whose owning node has the node object type in the WHERE clause.
        /// An alias listed under two different names or editors comes back once for each
        /// combination.
        /// </summary>
        private List<ColumnInfo> GetColumnsFromDB()
        {
            var returnColumns = new List<ColumnInfo>();
            var sqlStatement = new StringBuilder(@"SELECT DISTINCT 
                                                    cmsPropertyType.Alias as PropertyTypeAlias, 
                                                    cmsDataType.propertyEditorAlias as PropertyEditor, 
                                                    cmsDataType.dbType as DbType, 
                                                    cmsPropertyType.Name
                                                    FROM cmsPropertyType
                                                    INNER JOIN cmsDataType ON cmsDataType.nodeId = cmsPropertyType.dataTypeId
                                                    INNER JOIN umbracoNode ON umbracoNode.id = cmsPropertyType.contentTypeId
                                                    WHERE umbracoNode.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'
                                                    ORDER BY PropertyTypeAlias");

            using (var reader = SingleTon<DBProviderFactory>.Instance.GetData(sqlStatement.ToString()))
            {
                while (reader.Read())
                {
                    // On these columns PropertyTypeAlias holds the property editor alias, not the
                    // property alias. Alias holds the property alias, and DisplayType is worked
                    // out from the same editor alias.
                    returnColumns.Add(new ColumnInfo()
                    {
                        Alias = reader.GetString("PropertyTypeAlias"),
                        Name = reader.GetString("Name"),
                        PropertyTypeAlias = reader.GetString("PropertyEditor"),
                        DisplayType = GetPropertyRenderType(reader.GetString("PropertyEditor")),
                        DBType = DBType.Parse(reader.GetString("DbType")),
                        Selected = false,
                        DynamicType = true
                    });
                }
            }
            return returnColumns;
        }

        /// <summary>
        /// Builds the fixed outer select, its joins and WHERE, then the sub-select with one join
        /// per selected dynamic column. Search appends every filter clause after this text, so the
        /// text must end where those clauses can follow.
        /// </summary>
        private void BuildSearchQuery(StringBuilder stringBuilder, List<ColumnInfo> columns)
        {
            // base start: select  wrapper start
            var queryColumns = new StringBuilder();
            var joinColumns = new StringBuilder();
            // Both builders are filled in one pass, so each selected column gets its matching
            // join, in the same order.
            CreateColumns(queryColumns, joinColumns, columns);

            stringBuilder.AppendFormat(SearchStatements.SelectStatementStart, queryColumns);
            stringBuilder.Append(SearchStatements.BaseJoinStatement);// joins
            // where
            stringBuilder.Append(SearchStatements.BaseWhereStatement);// where 1 = 1
            stringBuilder.Append(SearchStatements.BaseNodeIdWhereStatement);
            // base end: select wrapper end
            stringBuilder.Append(SearchStatements.BaseSubSelectStart);
            stringBuilder.Append(SearchStatements.BaseSubSelectStatement);
            stringBuilder.Append(joinColumns);
            stringBuilder.Append(SearchStatements.BaseSubSelectEnd);
        }

        /// <summary>
        /// Will create joins for dynamic property types
        /// </summary>
        /// <param name="queryColumns"></param>
        /// <param name="columns"></param>
        private void CreateColumns(StringBuilder queryColumns, StringBuilder joinColumns, List<ColumnInfo> columns)
        {
            // Aliases are formatted straight into the SQL text rather than passed as parameters.
            // Only aliases made up entirely of letters, digits and underscores are used. Any other
            // alias, including null, gets no column and no join.
            foreach (var column in columns.Where(x => x.DynamicType && x.Selected && IsSafeAlias(x.Alias)))
            {
                // ntext columns use their own select template, which also receives the
                // nvarchar(max) type name from CompatibilityHelper.
                if (column.DBType == DBType.DataNtext)
                {
                    queryColumns.AppendFormat(SearchStatements.SelectColumnsIfNtext, column.Alias, column.DBType, column.Alias, CompatibilityHelper.NVarcharMaxForDataLayer);
                }
                else
                {
                    queryColumns.AppendFormat(SearchStatements.SelectColumns, column.Alias, column.DBType, column.Alias);
                }
                // The join condition matches every property type id that carries this alias,
                // because the same alias can appear on several content types.
                joinColumns.AppendFormat(SearchStatements.JoinColumns, column.Alias, GetPropertyTypeCriteria(column.Alias));
            }
        }

        private static bool IsSafeAlias(string alias)
        {
            return alias != null && Regex.IsMatch(alias, "^[A-Za-z0-9_]+$");
        }

        /// <summary>
        /// Turns every property type id found for the alias into a criterion, with OR between them.
        /// For example, ids 12 and 40 produce two criteria joined by QueryOrSeparator. If the alias
        /// has no ids, the result is empty. The alias goes to the lookup as a parameter, but it is
        /// written into the criteria text itself.
        /// </summary>
        private StringBuilder GetPropertyTypeCriteria(string propertyAlias)
        {
            var sb = new StringBuilder();
            var parameter = SingleTon<DBProviderFactory>.Instance.CreateParameter("@PropertyAlias", propertyAlias);

            using (var reader = SingleTon<DBProviderFactory>.Instance.GetData(SearchStatements.GetProperytypeId, parameter))
            {
                while (reader.Read())
                {
                    // The separator goes only between entries, never before the first one.
                    if (sb.Length > 0)
                    {
                        sb.Append(SearchStatements.QueryOrSeparator);
                    }
                    sb.AppendFormat(SearchStatements.AppendPropertyTypeAliasAndId, propertyAlias, reader.GetInt("id"));
                }
            }
            return sb;
        }

        public override List<BulkManagerFilterOption> FilterOptions()
        {
            return GenerateFilterOptions(new ContentPickerOptionProvider(),
                                        new TextFilterOptionProvider(),
                                        new PublishStateOptionProvider(),
                                        new DocumentTypeOptionProvider(),
                                        new TemplateOptionProvider(),
                                        new CreatedByOptionProvider(),
                                        new OnlyRecyleBinOptionProvider(),
                                        new CreateDateOptionProvider(),
                                        new UpdateDateOptionProvider(),
                                        new LevelOptionProvider(),
                                        new IdOptionProvider());
        }

        // two or more can be selected for these
        private void AppendContentTypeQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            // Each selected content-type filter becomes its own parenthesised group. With
            // not-equals, the ids are joined by AND, so the node must match none of them. With any
            // other operator they are joined by OR, so one match is enough. For example, ids 3 and
            // 7 with not-equals give type<>3 AND type<>7.
            foreach (var contentTypeFilter in bulkManagerFilterItems.GetSelectedItems<ContentTypeFilterModel>())
            {
                var stringBuilder = new StringBuilder();
                queryString.Append(SearchStatements.OpenParanthese);

                foreach (var value in contentTypeFilter.Value.SelectedIds)
                {
                    stringBuilder.AppendWithPrefix(SqlParser.ParseIntCriteria(SearchStatements.ContentTypeFilterModelColumnName, contentTypeFilter.SelectedOperator, value, parameters),
                                contentTypeFilter.SelectedOperator == SearchStatements.NotEqualsOperator ? SearchStatements.QueryAndSeparator : SearchStatements.QueryOrSeparator, false);
                }
                queryString.Append(stringBuilder);
                queryString.Append(SearchStatements.CloseParanthese);
            }
        }

        /// <summary>
        /// Handles only text filters with SearchText set. AppendNodeNameQuery takes the rest, so
        /// each text filter is applied exactly once. One group tests the node name and both
        /// version-name columns. Each test adds its own parameter, so there are three per filter.
        /// </summary>
        private void AppendNameFilterQuery(IEnumerable<BulkManagerFilterItem> filters, StringBuilder queryString, List<DbParameter> parameters)
        {
            var nameFilters = filters.GetSelectedItems<TextFilterModel>().Where(x => x.Value.SearchText);
            if (nameFilters.Any())
            {
                foreach (var nameFilter in nameFilters)
                {
                    queryString.Append(SearchStatements.OpenParantheseWithAnd);
                    queryString.Append(string.Format(SearchStatements.QueryAppenderNodeName,
                                        SqlParser.ParseTextCriteria(SearchStatements.NameFilterModelColumnName,
                                        nameFilter.SelectedOperator,
                                        nameFilter.Value.Text,
                                        parameters)));

                    queryString.Append(string.Format(SearchStatements.QueryNewName,
                                        SqlParser.ParseTextCriteria(SearchStatements.ContentVersionsNewName,
                                        nameFilter.SelectedOperator,
                                        nameFilter.Value.Text,
                                        parameters)));

                    queryString.Append(string.Format(SearchStatements.QueryNewName,
                                        SqlParser.ParseTextCriteria(SearchStatements.DocumentVersionsNewName,
                                        nameFilter.SelectedOperator,
                                        nameFilter.Value.Text,
                                        parameters)));
                    queryString.Append(SearchStatements.CloseParanthese);
                }
            }
        }

        /// <summary>
        /// Adds a fixed fragment, with no parameters, whenever any update-date filter is selected.
        /// The date comparison itself is added later by AppendUpdateDateQuery.
        /// </summary>
        private void AppendUpdateTo(IEnumerable<BulkManagerFilterItem> filters, StringBuilder queryString)
        {
            var updateDateTo = filters.GetSelectedItems<UpdateDateFilterModel>().Any();
            if (!updateDateTo) return;
            queryString.Append(SearchStatements.WithUpdateDateEnabled);
        }

        private void AppendNodeNameQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            var nameFilters = bulkManagerFilterItems.GetSelectedItems<TextFilterModel>().Where(x => !x.Value.SearchText);

            foreach (var nameFilter in nameFilters)
            {
                queryString.Append(string.Format(SearchStatements.QueryFormat,
                                SqlParser.ParseTextCriteria(SearchStatements.NameFilterModelColumnName,
                                    nameFilter.SelectedOperator,
                                    nameFilter.Value.Text,
                                    parameters)));
            }
        }


        /// <summary>
        /// IncludeGrandChildren matches every descendant by path. Otherwise only direct children
        /// are matched, by parent id. If the picker has no Id, 0 is used.
        /// </summary>
        private void AppendIncludeNodeChildrenQuerys(IEnumerable<BulkManagerFilterItem> filters, StringBuilder queryString, List<DbParameter> parameters)
        {
            var contentPickerFilters = filters.GetSelectedItems<PickerFilterModel>();
            foreach (var filter in contentPickerFilters)
            {
                if (filter.Value.IncludeGrandChildren)
                {
                    // No opening parenthesis is appended here, so the group closed at the end of
                    // this branch has to be opened by this fragment.
                    queryString.Append(SearchStatements.IncludeGrandChildren);
                    // The trailing comma stops the pattern from matching a node whose id merely
                    // starts with the same digits. For example, path "-1,1050" becomes "-1,1050,",
                    // which is not contained in "-1,10501,". The picked node's own path has no
                    // trailing comma, so it is only included through the id test below.
                    queryString.Append(SqlParser.ParseTextCriteria(SearchStatements.NodePathFilterModelColumnName,
                                SearchStatements.LikeOperator, SingleTon<NodeRepository>.Instance.GetPathByNodeId(filter.Value.Id.GetValueOrDefault(0)) + ",",
                                parameters));
                    if (filter.Value.IncludeSelf)
                    { // edge case, include id
                        queryString.Append(SearchStatements.QueryOrSeparator);
                        queryString.Append(SqlParser.ParseIntCriteria(SearchStatements.NodeIdColumnName,
                                    SearchStatements.EqualsOperator,
                                    filter.Value.Id.GetValueOrDefault(0),
                                    parameters));
                    }
                    queryString.Append(SearchStatements.CloseParanthese);
                }
                else
                {
                    queryString.Append(SearchStatements.OpenParantheseWithAnd);
                    if (filter.Value.IncludeSelf)
                    {
                        queryString.Append(SqlParser.ParseIntCriteria(SearchStatements.NodePathToIDFilterModelColumnName,
                                    SearchStatements.EqualsOperator,
                                    filter.Value.Id.GetValueOrDefault(0),
                                    parameters));
                        queryString.Append(SearchStatements.QueryOrSeparator);
                    }
                    queryString.Append(SqlParser.ParseIntCriteria(SearchStatements.NodeParentIdFilterModelColumnName,
                                SearchStatements.EqualsOperator,
                                filter.Value.Id.GetValueOrDefault(0),
                                parameters));
                    queryString.Append(SearchStatements.CloseParanthese);

                }
            }
        }

        private void AppendPublishStateQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            // SingleOrDefault throws if more than one publish-state filter is selected. The
            // checked states are joined with OR inside one group. hasPrefix makes sure a separator
            // appears only between states, never before the first.
            var publishsState = bulkManagerFilterItems.GetSelectedItems<PublishStateFilterModel>().SingleOrDefault();
            var hasPrefix = false;
            if (publishsState != null)
            {
                queryString.Append(SearchStatements.OpenParantheseWithAnd);
                if (publishsState.Value.IncludeUnPublished)
                {
                    queryString.Append(SearchStatements.UnpublishedState);
                    hasPrefix = true;
                }
                if (publishsState.Value.IncludePending)
                {
                    queryString.AddWithConditionalPrefix(hasPrefix, SearchStatements.QueryOrSeparator, SearchStatements.PendingState);
                    hasPrefix = true;
                }
                if (publishsState.Value.IncludePublished)
                {
                    queryString.AddWithConditionalPrefix(hasPrefix, SearchStatements.QueryOrSeparator, SearchStatements.PublishedState);
                }
                queryString.Append(SearchStatements.CloseParanthese);
            }
        }

        private void AppendCreateDateQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            foreach (var createDateSelected in bulkManagerFilterItems.GetSelectedItems<CreateDateFilterModel>())
            {
                queryString.Append(string.Format(SearchStatements.QueryFormat,
                                        SqlParser.ParseDateCriteria(SearchStatements.NodeCreateDateFilterModelColumnName,
                                        createDateSelected.SelectedOperator,
                                        createDateSelected.Value.DateValue,
                                        parameters)));
            }
        }

        private void AppendUpdateDateQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            foreach (var updateDateSelected in bulkManagerFilterItems.GetSelectedItems<UpdateDateFilterModel>())
            {
                queryString.Append(string.Format(SearchStatements.QueryFormat,
                                        SqlParser.ParseDateCriteria(SearchStatements.NodeUpdateDatefilterModelColumnName,
                                        updateDateSelected.SelectedOperator,
                                        updateDateSelected.Value.DateValue,
                                        parameters)));
            }
        }

        private void AppendCreatedByQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            foreach (var createdBySelected in bulkManagerFilterItems.GetSelectedItems<CreatedByFilterModel>())
            {
                queryString.Append(string.Format(SearchStatements.QueryFormat,
                                        SqlParser.ParseIntCriteria(SearchStatements.CreatorFilterModelColumnName,
                                        createdBySelected.SelectedOperator,
                                        createdBySelected.Value.SelectedItem.ToInt(),
                                        parameters)));
            }
        }

        private void AppendTemplateQuery(IEnumerable<BulkManagerFilterItem> filters, StringBuilder queryString, List<DbParameter> parameters)
        {
            foreach (var templateSelected in filters.GetSelectedItems<TemplateFilterModel>())
            {
                queryString.Append(string.Format(SearchStatements.QueryFormat,
                                        SqlParser.ParseIntCriteria(SearchStatements.TemplateFilterModelColumnName,
                                        templateSelected.SelectedOperator, templateSelected.Value.SelectedItem.ToInt(),
                                        parameters)));
            }
        }

        private void AppendRecycleBinQuery(IEnumerable<BulkManagerFilterItem> filters, StringBuilder queryString, List<DbParameter> parameters)
        {
            // A recycle-bin condition is always appended. When the filter is absent or unchecked,
            // nodes in the recycle bin are excluded.
            var onlyRecycleBin = filters.GetSelectedItems<BooleanFilterModel>().Any(x => x.Value.BooleanSearch);
            queryString.Append(onlyRecycleBin ? SearchStatements.NodeIsRecycleBin : SearchStatements.NodeIsNotRecycleBin);
        }

        private void AppendIdQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            // Id and Level both use NumericFilterModel, so the alias is what tells them apart.
            // Filters with IncludeInQuery unset add nothing.
            foreach (var filter in bulkManagerFilterItems
                .Where(x => x.Alias.Equals(Constants.FilterProviders.AliasId))
                .GetSelectedItems<NumericFilterModel>())
            {
                if (filter.Value.IncludeInQuery)
                {
                    queryString.Append(string.Format(SearchStatements.QueryFormat,
                                SqlParser.ParseIntCriteria(SearchStatements.NodeIdColumnName,
                                filter.SelectedOperator,
                                filter.Value.NumberSearch.ToInt(),
                                parameters)));
                }
            }
        }

        private void AppendLevelQuery(IEnumerable<BulkManagerFilterItem> bulkManagerFilterItems, StringBuilder queryString, List<DbParameter> parameters)
        {
            foreach (var filter in bulkManagerFilterItems
                .Where(x => x.Alias.Equals(Constants.FilterProviders.AliasLevel))
                .GetSelectedItems<NumericFilterModel>())
            {
                if (filter.Value.IncludeInQuery)
                {
                    queryString.Append(string.Format(SearchStatements.QueryFormat,
                            SqlParser.ParseIntCriteria(SearchStatements.NodeLevelColumnName,
                            filter.SelectedOperator,
                            filter.Value.NumberSearch.ToInt(),
                            parameters)));
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Search content provider
        /// </summary>
        /// <param name="queryFilters">Filter criterias</param>
        /// <param name="columns">Columns to return</param>
        /// <param name="orderByColumn">Orderby column </param>
        /// <param name="orderByDirection">Orderby direction</param>
        /// <returns></returns>
        public override DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection)
        {
            // Every Append method adds its values to the same parameter list, and that list must
            // go to the repository together with the text it belongs to. The base query must come
            // first and the ORDER BY last, because each step appends to the end of the text.
            var queryBuilder = new StringBuilder(); // build  Query with wrapper
            var parameters = new List<DbParameter>();
            BuildSearchQuery(queryBuilder, columns);// build base Query with columns
            AppendNameFilterQuery(queryFilters, queryBuilder, parameters);
            AppendUpdateTo(queryFilters, queryBuilder);
            AppendNodeNameQuery(queryFilters, queryBuilder, parameters); // build select statement for node Name based on Db Operator
            AppendPublishStateQuery(queryFilters, queryBuilder, parameters);
            AppendIncludeNodeChildrenQuerys(queryFilters, queryBuilder, parameters); // build select statement for node pickers
            AppendContentTypeQuery(queryFilters, queryBuilder, parameters);
            AppendTemplateQuery(queryFilters, queryBuilder, parameters);
            AppendCreateDateQuery(queryFilters, queryBuilder, parameters);
            AppendUpdateDateQuery(queryFilters, queryBuilder, parameters);
            AppendCreatedByQuery(queryFilters, queryBuilder, parameters);
            AppendRecycleBinQuery(queryFilters, queryBuilder, parameters);
            AppendLevelQuery(queryFilters, queryBuilder, parameters);
            AppendIdQuery(queryFilters, queryBuilder, parameters);
            AppendOrderBy(queryBuilder, orderByColumn, orderByDirection);
            return SingleTon<SearchRepository>.Instance.Search(queryBuilder, parameters, columns);
        }

        /// <summary>
        /// The fixed node columns always come first; only the node id is marked as the primary key.
        /// The dynamic property columns follow.
        /// </summary>
        public override List<ColumnInfo> GetColumns()
        {
            var columns = new List<ColumnInfo>()
            {
                new ColumnInfo(){Alias = SearchStatements.NodeId, Name = "Id", PropertyTypeAlias = "int", DBType = DBType.DataInt, Selected=false, IsPrimaryKey = true },
                new ColumnInfo(){Alias = SearchStatements.NodeGuid, Name = SearchStatements.NodeGuid, PropertyTypeAlias = "__BulkManager.ContentUdi", DBType = DBType.DataNvarchar, Selected=false, IsPrimaryKey = false  },
                new ColumnInfo(){Alias = SearchStatements.NodeName, Name = "Name", PropertyTypeAlias = "__BulkManager.NodeName", DBType = DBType.DataNvarchar, Selected=true, DisplayType = Constants.DataTypes.Textbox },
                new ColumnInfo(){Alias = SearchStatements.NodeLevel, Name = SearchStatements.NodeLevel, PropertyTypeAlias = "int", DBType = DBType.DataInt, Selected=true  },
                new ColumnInfo(){Alias = SearchStatements.NodePath, Name = SearchStatements.NodePath, PropertyTypeAlias = SearchStatements.NodePath, DBType = DBType.DataNvarchar, Selected=true },
                new ColumnInfo(){Alias = SearchStatements.ContentVersionsNewName, Name = SearchStatements.ContentVersionsNewName, PropertyTypeAlias = "int", DBType = DBType.DataInt, Selected=false },
                new ColumnInfo(){Alias = SearchStatements.NodeCreateDate, Name = "CreateDate", PropertyTypeAlias = "DateTime", DBType = DBType.DataDate, Selected=true },
                new ColumnInfo(){Alias = SearchStatements.NodeCreatorName, Name = "CreatorName", PropertyTypeAlias = "nvarchar", DBType = DBType.DataNvarchar, Selected=false   },
                new ColumnInfo(){Alias = SearchStatements.NodeUpdateDate, Name = "UpdateDate", PropertyTypeAlias = "DateTime", DBType = DBType.DataDate, Selected=false  },
                new ColumnInfo(){Alias = SearchStatements.NodeUserId, Name = "UserId", PropertyTypeAlias = "nvarchar", DBType = DBType.DataNvarchar, Selected=false   },
            };

            // The database returns property columns sorted by alias. They are re-sorted here by
            // display name.
            columns.AddRange(GetColumnsFromDB().OrderBy(x => x.Name));

            return columns;
        }
        #endregion

        public override string Name
        {
            get { return "Documents".Localize(); }
        }

    }
}
