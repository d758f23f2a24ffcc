/*
 * Searches Umbraco media nodes for the bulk manager by building one parameterised SQL text and
 * passing it, with its parameter list and the requested columns, to the search repository. Search
 * first writes a common table expression. That expression takes each node's newest content version
 * and left-joins one property-data row per selected dynamic column. It then appends a WHERE on the
 * media object type and ANDs on one clause per selected filter. Every append helper writes to the
 * same StringBuilder and parameter list, so the steps must run in this order. GetColumns supplies
 * the fixed node columns plus dynamic property columns read from the property type tables, and
 * FilterOptions names the option providers whose filter models the helpers consume.
 */
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.DAL;
using BulkManager.Core.Extensions;
using BulkManager.Core.Extensions.UmbracoExtensions;
using BulkManager.Core.Helpers;
using BulkManager.Core.Info;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Core.Repositories.Search;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkManagerFilterOptionProviders.Content;
using BulkManager.Providers.BulkManagerFilterOptionProviders.General;
using BulkManager.Providers.BulkManagerFilterOptionProviders.Media;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;
using BulkManager.Providers.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BulkManager.Providers.BulkManagerProviders
{
    [BulkManagerProvider(Icon = "icon-umb-media", Id = "BulkManagerMediaProvider", SortOrder = 20)]
    public class BulkManagerMediaProvider : BulkManagerProvider
    {
        public BulkManagerMediaProvider()
        {
        }

        #region Methods
        /// <summary>
        /// The order of calls is required: the column step ends the SQL with "SELECT * FROM
        /// mediaItems", the base clause opens the single WHERE, and every later helper starts with
        /// " AND ", so moving a filter before the base clause would leave a dangling AND. All
        /// helpers add to one parameter list so the repository receives every value the text refers
        /// to.
        /// </summary>
        public override DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection)
        {
            StringBuilder sql = new StringBuilder();
            List<DbParameter> parameters = new List<DbParameter>();
            // Builds the CTE and the outer SELECT; nothing may be appended before it.
            AppendSelectedColumns(sql, columns, parameters);

            AppendBaseWhereClause(sql, parameters);
            AppendTextSearchFilters(queryFilters, sql, parameters);
            AppendTextFilters(queryFilters, sql, parameters);
            AppendPickerFilters(queryFilters, sql, parameters);
            AppendContentTypeFilters(queryFilters, sql, parameters);
            AppendCreateDateFilters(queryFilters, sql, parameters);
            AppendCreatedByFilters(queryFilters, sql, parameters);
            AppendBooleanFilters(queryFilters, sql, parameters);
            AppendLevelFilters(queryFilters, sql, parameters);
            AppendNumericFilters(queryFilters, sql, parameters);

            // Separates the filter clauses from the ordering clause that follows.
            sql.AppendLine();
            AppendOrderBy(sql, orderByColumn, orderByDirection);
            return SingleTon<SearchRepository>.Instance.Search(sql, parameters, columns);
        }

        #region Private
        /// <summary>
        /// Column fragments and join fragments go into separate builders because the columns belong
        /// in the CTE's select list while the joins must follow the fixed INNER JOINs.
        /// </summary>
        private void AppendSelectedColumns(StringBuilder sb, List<ColumnInfo> columns, List<DbParameter> parameters)
        {
            var columnsSb = new StringBuilder();
            var joinsSb = new StringBuilder();
            AppendPropertyColumns(columnsSb, joinsSb, columns, parameters);
            // AppendFormat treats braces as format items, so the table prefix placeholder is
            // doubled here to come out as {databasePrefix}; the plain Append calls below use
            // single braces.
            sb.AppendFormat(@"WITH mediaItems AS
                            (
                                SELECT n.id as Id, n.nodeObjectType as objectType, cct.alias as MediaType, n.text as Text, c.contentType as contentType, n.createDate as CreateDate,
                                n.nodeUser as nodeUser, n.uniqueID as nodeKey, n.parentID as parentID, n.level as level, n.path as path, n.trashed as trashed
                            {0}
                                FROM {{databasePrefix}}umbracoNode n", columnsSb);
            sb.Append(@"
                                INNER JOIN {databasePrefix}cmsContent c ON n.id = c.nodeId");
            sb.Append(@"
                                INNER JOIN {databasePrefix}cmsContentType cct ON cct.nodeId = c.contentType
                                INNER JOIN {databasePrefix}cmsContentVersion v ON v.ContentId = n.id");
            sb.Append(joinsSb);
            // Keeps one row per node. The subquery picks the highest version id for each
            // ContentId, so a node with versions 10, 14 and 21 is returned once, with the property
            // values of version 21.
            sb.Append(@"
WHERE v.id IN");
            sb.Append(@"(SELECT MAX(cv.id) FROM {databasePrefix}cmsContentVersion cv GROUP BY cv.ContentId))
SELECT * FROM mediaItems");
        }

        /// <summary>
        /// Only columns that are both dynamic and selected are added, each as one output column
        /// plus one LEFT JOIN. A LEFT JOIN keeps media that have no value for the property, and
        /// their column comes back NULL.
        /// </summary>
        private void AppendPropertyColumns(StringBuilder columnsSb, StringBuilder joinsSb, List<ColumnInfo> columns,
            List<DbParameter> parameters)
        {
            foreach (var column in columns.Where(x => x.DynamicType && x.Selected))
            {
                // Alias and DBType are written into the SQL text itself rather than passed as
                // parameters, so any column that does not match these patterns is skipped. For
                // example, alias "my-alias" fails on the hyphen, and DBType "dataInt" passes while
                // "int" does not.
                if (!Regex.IsMatch(column.Alias ?? string.Empty, "^[A-Za-z0-9_]+$") || !Regex.IsMatch(column.DBType ?? string.Empty, "^data[A-Za-z]+$"))
                {
                    continue;
                }

                // The ntext value is cast to nvarchar(4000) in the select list.
                if (column.DBType == DBType.DataNtext)
                {
                    columnsSb.AppendFormat(@", CAST(preND_{0}.{1} AS nvarchar(4000)) AS {0}", column.Alias, column.DBType);
                }
                else
                {
                    columnsSb.AppendFormat(@", preND_{0}.{1} AS {0}", column.Alias, column.DBType);
                }

                // Each property gets its own table alias, preND_ plus the column alias, so several
                // selected properties can be joined side by side. The join matches the node, the
                // chosen version and the property type criteria.
                joinsSb.AppendFormat(@"
                                LEFT JOIN {{databasePrefix}}cmsPropertyData preND_{0} ON n.id = preND_{0}.contentNodeId AND v.VersionId = preND_{0}.versionId AND {1}", column.Alias,
                    GetPropertyTypeCriteria(column.Alias, parameters));
            }
        }

        /// <summary>
        /// Matches property types by alias through a subquery with IN, because several media types
        /// can each own a property type with the same alias. The alias value travels as a parameter
        /// under a name made unique within the shared list.
        /// </summary>
        private StringBuilder GetPropertyTypeCriteria(string alias, List<DbParameter> parameters)
        {
            var sub = new StringBuilder();
            var parmName = parameters.EnsureUniqueDBParameterName();
            parameters.Add(SingleTon<DBProviderFactory>.Instance.CreateParameter(parmName, alias));
            sub.AppendFormat(@"preND_{0}.propertytypeid IN (SELECT t.id FROM {{databasePrefix}}cmsPropertyType AS t WHERE t.Alias = {1})", alias, parmName);

            return sub;
        }

        /// <summary>
        /// Public and called right after the column step, this opens the WHERE with the only clause
        /// that is always present besides the trashed flag: the object type must be Media.
        /// </summary>
        public void AppendBaseWhereClause(StringBuilder sb, List<DbParameter> parameters)
        {
            sb.Append(@" WHERE ");
            sb.Append(SqlParser.ParseTextCriteria("mediaItems.objectType", "Equals", global::Umbraco.Core.Constants.ObjectTypes.Media, parameters));
        }

        private void AppendNumericFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            // Only filter items whose alias is the Id filter alias are read here, so the same
            // numeric model is used separately for the Id and Level filters.
            foreach (var item in items.Where(i => i.Alias.Equals(Constants.FilterProviders.AliasId)).GetSelectedItems<NumericFilterModel>())
            {
                // A numeric filter that is not marked for the query adds nothing.
                if (!item.Value.IncludeInQuery)
                {
                    continue;
                }

                sb.Append(string.Format(" AND {0}", SqlParser.ParseIntCriteria("mediaItems.Id", item.SelectedOperator, item.Value.NumberSearch.ToInt(), parameters)));
            }
        }

        private void AppendLevelFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            // Same as the Id filter, but compares the node depth held in mediaItems.level.
            foreach (var item in items.Where(i => i.Alias.Equals(Constants.FilterProviders.AliasLevel)).GetSelectedItems<NumericFilterModel>())
            {
                if (!item.Value.IncludeInQuery)
                {
                    continue;
                }

                sb.Append(string.Format(" AND {0}", SqlParser.ParseIntCriteria("mediaItems.level", item.SelectedOperator, item.Value.NumberSearch.ToInt(), parameters)));
            }
        }

        #endregion

        /// <summary>
        /// The option providers listed here decide which filter models can reach the append helpers
        /// in Search.
        /// </summary>
        public override List<BulkManagerFilterOption> FilterOptions()
        {
            return GenerateFilterOptions(new MediaPickerOptionProvider(), new TextFilterOptionProvider(),
                new MediaTypeOptionProvider(), new CreatedByOptionProvider(),
                new OnlyRecyleBinOptionProvider(),
                new CreateDateOptionProvider(), new LevelOptionProvider(),
                new IdOptionProvider());
        }

        public override List<ColumnInfo> GetColumns()
        {
            // The aliases match the column names produced by the CTE, because results are read
            // back by these aliases. Id is the only entry marked as primary key.
            List<ColumnInfo> result = new List<ColumnInfo>()
            {
                new ColumnInfo() { Alias = "Id",Name="Id",PropertyTypeAlias = "umbracoNode",DBType=DBType.DataInt,Selected=false,IsPrimaryKey=true},
                new ColumnInfo() { Alias = "objectType",Name="ObjectType",PropertyTypeAlias = "ObjectType",DBType=DBType.DataNvarchar,Selected=false,IsPrimaryKey=false},
                new ColumnInfo() { Alias = "MediaType",Name="MediaType",PropertyTypeAlias = "cmsContentType",DBType=DBType.DataNvarchar,Selected=true,DisplayType = "MediaType"},
                new ColumnInfo() { Alias="Text",Name="Name",PropertyTypeAlias="__BulkManager.MediaNodeName",DBType=DBType.DataNvarchar,Selected=true},
                new ColumnInfo() { Alias ="contentType",Name="contentType",PropertyTypeAlias="umbracoNode",DBType=DBType.DataInt,Selected=false},
                new ColumnInfo() { Alias ="CreateDate",Name="createDate",PropertyTypeAlias="umbracoNode",DBType=DBType.DataDate,Selected=true},
                new ColumnInfo() { Alias ="nodeUser",Name="createBy",PropertyTypeAlias="__BulkManager.UserName",DBType=DBType.DataNvarchar,Selected=false}
            };

            // Dynamic property columns follow the fixed ones, sorted by name.
            result.AddRange(GetDynamicPropertyColumns().OrderBy(o => o.Name));
            return result;
        }

        private List<ColumnInfo> GetDynamicPropertyColumns()
        {
            List<ColumnInfo> resultset = new List<ColumnInfo>();
            // DISTINCT applies to the alias, editor alias and database type together, so one alias
            // can still come back on several rows. The check in the loop keeps only the first row
            // read for each alias.
            StringBuilder sb = new StringBuilder(@"Select distinct prop.Alias as Alias, type.propertyEditorAlias as PropertyTypeAlias, type.dbType as DbType FROM {databasePrefix}cmsPropertyType AS prop
				                INNER JOIN {databasePrefix}cmsDataType AS type ON type.nodeId = prop.dataTypeId
				                INNER JOIN {databasePrefix}umbracoNode AS mediaType ON prop.contentTypeId = mediaType.id
				                WHERE mediaType.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'");

            var readerColumn = SingleTon<DBProviderFactory>.Instance.GetData(sb.ToString());
            try
            {
                while (readerColumn.Read())
                {
                    // string.Equals here is ordinal and case-sensitive, so "Title" and "title"
                    // would both be kept.
                    if (!resultset.Any(x => x.Alias.Equals(readerColumn.GetString("Alias"))))
                    {
                        // DynamicType is set to true so that AppendPropertyColumns joins this
                        // column when it is selected. Name simply repeats the alias.
                        resultset.Add(new ColumnInfo
                        {
                            Alias = readerColumn.GetString("Alias"),
                            Name = readerColumn.GetString("Alias"),
                            PropertyTypeAlias = readerColumn.GetString("PropertyTypeAlias"),
                            DBType = DBType.Parse(readerColumn.GetString("DbType")),
                            DisplayType = GetPropertyRenderType(readerColumn.GetString("PropertyTypeAlias")),
                            Selected = false,
                            DynamicType = true
                        });
                    }
                }
            }
            finally
            {
                // The reader is released in finally, so it is closed even when Parse or the render
                // type lookup throws.
                readerColumn?.Dispose();
            }
            return resultset;
        }

        /// <summary>
        /// Handles only text filters flagged as free search. Each one matches the node name, the
        /// node key, or the user name of the creator, and the three tests are wrapped in one
        /// parenthesised group.
        /// </summary>
        private void AppendTextSearchFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            var textFilters = items.GetSelectedItems<TextFilterModel>()
                .Where(x => x.Value.SearchText).ToArray();
            foreach (var item in textFilters)
            {
                // the text is in none of the fields when it is not equal to them
                var or = item.SelectedOperator == Operator.DisplayName.StringUnequal ? " AND " : " OR ";
                // For example, "abc" with a contains-style operator gives: name matches OR key
                // matches OR the creator is one of the users whose name matches. With the unequal
                // operator, the three tests are joined by AND instead.
                sb.Append($@" AND ({SqlParser.ParseTextCriteria("mediaItems.Text", item.SelectedOperator, item.Value.Text, parameters)}");
                sb.Append($@"{or}{SqlParser.ParseTextCriteria("mediaItems.nodeKey", item.SelectedOperator, item.Value.Text, parameters)}");
                sb.Append($@"{or}mediaItems.nodeUser IN (SELECT id FROM {{databasePrefix}}umbracoUser WHERE {SqlParser.ParseTextCriteria("userName", item.SelectedOperator, item.Value.Text, parameters)}))");
            }
        }

        /// <summary>
        /// Text filters without the free-search flag compare only the node name. Several such
        /// filters are ANDed, so all of them must hold.
        /// </summary>
        private void AppendTextFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<TextFilterModel>().Where(x => !x.Value.SearchText))
            {
                sb.Append(string.Format(" AND {0}", SqlParser.ParseTextCriteria("mediaItems.Text", item.SelectedOperator, item.Value.Text, parameters)));
            }
        }

        /// <summary>
        /// A picker filter limits results to the picked node's children, or to all its descendants.
        /// A missing Id becomes 0 through GetValueOrDefault.
        /// </summary>
        private void AppendPickerFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<PickerFilterModel>())
            {
                if (item.Value.IncludeGrandChildren)
                {
                    sb.Append(" AND (");
                    // The trailing comma keeps sibling ids out of the match. For a node with path
                    // "-1,1050", the prefix "-1,1050," matches "-1,1050,1200" at any depth but not
                    // "-1,10501". The node's own path has no trailing comma, so it matches only
                    // through the IncludeSelf test.
                    sb.Append(SqlParser.ParseTextCriteria("mediaItems.path", "StartsWith", SingleTon<NodeRepository>.Instance.GetPathByNodeId(item.Value.Id.GetValueOrDefault()) + ",", parameters));
                    if (item.Value.IncludeSelf)
                    {
                        sb.Append(string.Format(" OR {0}", SqlParser.ParseIntCriteria("mediaItems.Id", "Equals", item.Value.Id.GetValueOrDefault(), parameters)));
                    }

                    sb.Append(")");
                }
                else
                {
                    // Without grandchildren, only direct children match, through parentID,
                    // optionally ORed with the node itself.
                    sb.Append(" AND (");
                    if (item.Value.IncludeSelf)
                    {
                        sb.Append(SqlParser.ParseIntCriteria("mediaItems.Id", "Equals", item.Value.Id.GetValueOrDefault(), parameters));
                        sb.Append(" OR ");
                    }
                    sb.Append(SqlParser.ParseIntCriteria("mediaItems.parentID", "Equals", item.Value.Id.GetValueOrDefault(), parameters));
                    sb.Append(")");
                }
            }
        }
        /// <summary>
        /// Each selected content type id gives one comparison inside a single parenthesised group.
        /// </summary>
        private void AppendContentTypeFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<ContentTypeFilterModel>())
            {
                StringBuilder typeCriteria = new StringBuilder();
                sb.Append(" AND (");

                // With Notequal the comparisons are joined by AND, so the item must differ from
                // every chosen type. Otherwise they are joined by OR, so any chosen type matches.
                foreach (int id in item.Value.SelectedIds)
                {
                    // of one of the types, or of none of them
                    typeCriteria.AppendWithPrefix(SqlParser.ParseIntCriteria("mediaItems.contentType", item.SelectedOperator, id, parameters), item.SelectedOperator == Operator.DisplayName.Notequal ? " AND " : " OR ", false);
                }

                sb.Append(typeCriteria);
                sb.Append(")");
            }
        }
        /// <summary>
        /// This clause is written even when no boolean filter is selected, so trashed media appear
        /// only when a boolean filter is ticked. In that case only trashed media appear, and if any
        /// item is ticked, the flag becomes 1.
        /// </summary>
        private void AppendBooleanFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            // only the recycle bin when the row is ticked, else no trashed media
            var onlyRecycleBin = items.GetSelectedItems<BooleanFilterModel>().Any(item => item.Value.BooleanSearch);
            sb.Append(string.Format(" AND mediaItems.trashed = {0}", onlyRecycleBin ? 1 : 0));
        }

        private void AppendCreatedByFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb,
            List<DbParameter> parameters)
        {
            // Compares the creating user's id, held in nodeUser, with the selected user, whose id
            // is converted from the filter model's selected item.
            foreach (var item in items.GetSelectedItems<CreatedByFilterModel>())
            {
                sb.Append(string.Format(" AND {0}", SqlParser.ParseIntCriteria("mediaItems.nodeUser", item.SelectedOperator, item.Value.SelectedItem.ToInt(), parameters)));
            }
        }

        private void AppendCreateDateFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            // Each date filter adds its own AND clause on the node's create date, so two items can
            // form a range.
            foreach (var item in items.GetSelectedItems<CreateDateFilterModel>())
            {
                sb.Append(string.Format(" AND {0}", SqlParser.ParseDateCriteria("mediaItems.CreateDate", item.SelectedOperator, item.Value.DateValue, parameters)));
            }
        }

        /// <summary>
        /// Shown as the localized label for this provider.
        /// </summary>
        public override string Name => TranslationHelper.Localize("bulkmanager/search/selectMedia");


        /// <summary>
        /// Will be locked on trial version.
        /// </summary>
        public override bool IsSupported => ProductLicense.Instance.IsTrial() != true;
        #endregion
    }
}
