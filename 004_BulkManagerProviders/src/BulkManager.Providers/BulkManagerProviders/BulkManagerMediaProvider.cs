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
        public override DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn, OrderByDirection orderByDirection)
        {
            StringBuilder sql = new StringBuilder();
            List<DbParameter> parameters = new List<DbParameter>();
            AppendSelectedColumns(sql, columns, parameters);
            AppendTextSearchFilters(queryFilters, sql, parameters);

            AppendBaseWhereClause(sql, parameters);
            AppendTextFilters(queryFilters, sql, parameters);
            AppendPickerFilters(queryFilters, sql, parameters);
            AppendContentTypeFilters(queryFilters, sql, parameters);
            AppendCreateDateFilters(queryFilters, sql, parameters);
            AppendCreatedByFilters(queryFilters, sql, parameters);
            AppendBooleanFilters(queryFilters, sql, parameters);
            AppendLevelFilters(queryFilters, sql, parameters);
            AppendNumericFilters(queryFilters, sql, parameters);

            AppendOrderBy(sql, orderByColumn, orderByDirection);
            return SingleTon<SearchRepository>.Instance.Search(sql, parameters, columns);
        }

        #region Private
        private void AppendSelectedColumns(StringBuilder sb, List<ColumnInfo> columns, List<DbParameter> parameters)
        {
            var columnsSb = new StringBuilder();
            var appendWhereSb = new StringBuilder();
            AppendLocateMediaIds(columnsSb, appendWhereSb, columns, parameters);
            sb.AppendFormat(@"WITH mediaItems AS
                            (
                                SELECT n.id as Id 
                            {0}
                                FROM umbracoNode n", columnsSb);
            sb.Append(@"
                                INNER JOIN cmsContent c ON n.id = c.nodeId");
            sb.Append(@"
                                INNER JOIN cmsContentType cct ON cct.nodeId = c.contentType");
            sb.Append(@"
WHERE n.id IN");
            sb.Append(@"(SELECT MAX(c.nodeId) FROM {databasePrefix}cmsContent c GROUP BY c.nodeId))");
            sb.Append(appendWhereSb);
        }

        private void AppendLocateMediaIds(StringBuilder columnsSb, StringBuilder appendWhereSb, List<ColumnInfo> columns,
            List<DbParameter> parameters)
        {
            foreach (var column in columns.Where(x => x.DynamicType && x.Selected))
            {
                if (!Regex.IsMatch(column.Alias ?? string.Empty, "^[A-Za-z0-9_]+$"))
                {
                    continue;
                }

                if (column.DBType == DBType.DataNtext)
                {
                    columnsSb.AppendFormat(@"CONVERT(NVARCHAR(MAX), cast(ISNULL(preND_{0}.{1}, 0) as varchar)) as {0},", column.Alias, column.DBType, column.Alias,
                        CompatibilityHelper.NVarcharMaxForDataLayer);
                }
                else
                {
                    columnsSb.AppendFormat(@"CAST(ISNULL(preND_{0}.{1}, 0) AS {1}) AS {0} ,", column.Alias, column.DBType, column.Alias);
                }

                appendWhereSb.AppendFormat(" (n.id = preND_{0}.id) AND", column.Alias,
                    AppendLocateMediaIdsSubQuery(column.Alias, parameters));
            }
        }

        private StringBuilder AppendLocateMediaIdsSubQuery(string alias, List<DbParameter> parameters)
        {
            var sub = new StringBuilder();
            using (var reader = SingleTon<DBProviderFactory>.Instance.GetData(@"SELECT d.id FROM {databasePrefix}cmsPropertyType AS t
                        INNER JOIN {databasePrefix}cmsPropertyData AS d ON d.propertytypeid = t.id
                        WHERE Alias = @Alias",
                SingleTon<DBProviderFactory>.Instance.CreateParameter("@Alias", alias)))
            {
                while (reader.Read())
                {
                    if (sub.Length > 0)
                    {
                        sub.Append(" OR ");
                    }
                    var parmName = parameters.EnsureUniqueDBParameterName();
                    parameters.Add(SingleTon<DBProviderFactory>.Instance.CreateParameter(parmName, reader.GetInt("id")));
                    sub.AppendFormat(@"[d].[id] = {1}", alias, parmName);
                }
            }

            return sub;
        }

        public void AppendBaseWhereClause(StringBuilder sb, List<DbParameter> parameters)
        {
            sb.Append(@" WHERE mediaItems.Id IN (
                SELECT Id FROM cmsMedia JOIN cmsContentType ContentType ON cmsMedia.Id = ContentType.NodeId
                WHERE ");
            sb.Append(SqlParser.ParseTextCriteria("@letFilter", "=", "Media", parameters));
        }

        private void AppendNumericFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.Where(i => i.Alias.Equals("id")).GetSelectedItems<NumericFilterModel>())
            {
                if (!item.Value.IncludeInQuery)
                {
                    continue;
                }

                sb.Append(string.Format(" AND {0}", SqlParser.ParseIntCriteria("umbracoNode.id", item.SelectedOperator, item.Value.NumberSearch.ToInt(), parameters)));
            }
        }

        private void AppendLevelFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.Where(i => i.Alias.Equals("dalias")).GetSelectedItems<NumericFilterModel>())
            {
                if (!item.Value.IncludeInQuery)
                {
                    continue;
                }

                sb.Append(string.Format(" AND {0}", SqlParser.ParseIntCriteria("ct.nodeId", item.SelectedOperator, item.Value.NumberSearch.ToInt(), parameters)));
            }
        }

        #endregion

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
            List<ColumnInfo> result = new List<ColumnInfo>()
            {
                new ColumnInfo() { Alias = "Id",Name="Id",PropertyTypeAlias = "umbracoNode",DBType=DBType.DataInt,Selected=false,IsPrimaryKey=true},
                new ColumnInfo() { Alias = "objectType",Name="ObjectType",PropertyTypeAlias = "ObjectType",DBType=DBType.DataNvarchar,Selected=false,IsPrimaryKey=false},
                new ColumnInfo() { Alias = "MediaType",Name="MediaType",PropertyTypeAlias = "cmsContentType",DBType=DBType.DataNvarchar,Selected=true,DisplayType = "MediaType"},
                new ColumnInfo() { Alias="Text",Name="Name",PropertyTypeAlias="umbracoNode",DBType=DBType.DataNvarchar,Selected=true},
                new ColumnInfo() { Alias ="contentType",Name="contentType",PropertyTypeAlias="umbracoNode",DBType=DBType.DataInt,Selected=false},
                new ColumnInfo() { Alias ="CreateDate",Name="createDate",PropertyTypeAlias="umbracoNode",DBType=DBType.DataDate,Selected=true},
                new ColumnInfo() { Alias ="nodeUser",Name="createBy",PropertyTypeAlias="umbracoTable",DBType=DBType.DataNvarchar,Selected=false}
            };

            result.AddRange(GetDynamicPropertyColumns().OrderBy(o => o.Name));
            return result;
        }

        private List<ColumnInfo> GetDynamicPropertyColumns()
        {
            List<ColumnInfo> resultset = new List<ColumnInfo>();
            StringBuilder sb = new StringBuilder(@"Select distinct preValue as Alias, coalesce(nullif(typeEx.propertyEditorAlias, ''), type.propertyEditorAlias) as PropertyTypeAlias, CASE
 WHEN sysColumns.is_nullable = '1' and prop.mandatory = '0' and coalesce(nullif(convert(nvarchar(MAX), prop.defaultValue), ''), null) is null THEN 0
 ELSE 1 END AS IsRequired FROM {databasePrefix}cmsPropertyType AS prop
JOIN sys.columns as sysColumns
	ON sysColumns.Name COLLATE DATABASE_DEFAULT = prop.Alias COLLATE DATABASE_DEFAULT
JOIN sys.types as systypes
	ON systypes.system_type_id = sysColumns.system_type_id and systypes.system_type_id = sysColumns.user_type_id AND systypes.is_user_defined = '0'
				                INNER JOIN {databasePrefix}cmsDataType AS type ON type.nodeId = prop.dataTypeId
				                INNER JOIN {databasePrefix}umbracoNode AS memberType ON prop.contentTypeId = memberType.id");

            var readerColumn = SingleTon<DBProviderFactory>.Instance.GetData(sb.ToString());
            try
            {
                while (readerColumn.Read())
                {
                    if (!resultset.Any(x => x.Alias.Equals(readerColumn.GetString("Alias"))))
                    {
                        resultset.Add(new ColumnInfo
                        {
                            Alias = readerColumn.GetString("Alias"),
                            Name = readerColumn.GetString("Alias"),
                            PropertyTypeAlias = readerColumn.GetString("PropertyTypeAlias"),
                            DBType = DBType.Parse(readerColumn.GetString("IsRequired")),
                            DisplayType = GetPropertyRenderType(readerColumn.GetString("PropertyTypeAlias")),
                            Selected = false,
                            DynamicType = true
                        });
                    }
                }
            }
            finally
            {
                readerColumn?.Dispose();
            }
            return resultset;
        }

        private void AppendTextSearchFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            var textFilters = items.GetSelectedItems<TextFilterModel>()
                .Where(x => x.Value.SearchText).ToArray();
            if (textFilters.Any())
            {
                sb.Append(" AND (");
                foreach (var item in textFilters)
                {
                    var letFilter = item.Value.Text;
                    parameters.Add(SingleTon<DBProviderFactory>.Instance.CreateParameter("@letFilter", letFilter));
                    sb.Append($@"{SqlParser.ParseTextCriteria("umbracoNode.text", item.SelectedOperator, item.Value.Text, parameters)}");
                    sb.Append($@"OR {SqlParser.ParseTextCriteria("nodeKey", item.SelectedOperator, item.Value.Text, parameters)}");
                    sb.Append($@"OR {SqlParser.ParseTextCriteria("nodeUser", item.SelectedOperator, item.Value.Text, parameters)}");
                }
            }
        }

        private void AppendTextFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<TextFilterModel>().Where(x => !x.Value.SearchText))
            {
                sb.Append(string.Format(" AND {0}", SqlParser.ParseTextCriteria("umbracoNode.text", item.SelectedOperator, item.Value.Text, parameters)));
            }
        }

        private void AppendPickerFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<PickerFilterModel>())
            {
                if (item.Value.IncludeGrandChildren)
                {
                    sb.Append(" AND (");
                    sb.Append(string.Format("{0}", SqlParser.ParseTextCriteria("(path", "like", SingleTon<NodeRepository>.Instance.GetPathByNodeId(item.Value.Id.GetValueOrDefault()), parameters)));
                    if (!item.Value.IncludeSelf)
                    {
                        sb.Append(string.Format("AND {0}", SqlParser.ParseIntCriteria("umbracoNode.id", "<>", item.Value.Id.GetValueOrDefault(), parameters)));
                    }

                    sb.Append(")");
                }
                else
                {
                    sb.Append(" AND (");
                    if (item.Value.IncludeSelf)
                    {
                        sb.Append(string.Format("{0}", SqlParser.ParseIntCriteria("umbracoNode.id", "=", item.Value.Id.GetValueOrDefault(), parameters)));
                        sb.Append(" OR ");
                    }
                    sb.Append(string.Format("{0}", SqlParser.ParseIntCriteria("umbracoNode.parentID", "=", item.Value.Id.GetValueOrDefault(), parameters)));
                    sb.Append(")");
                }
            }
        }
        private void AppendContentTypeFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            StringBuilder sqlParser = new StringBuilder();

            foreach (var item in items.GetSelectedItems<ContentTypeFilterModel>())
            {
                sb.Append(" AND (");

                foreach (int id in item.Value.SelectedIds)
                {
                    sqlParser.AppendWithPrefix(string.Format("{0}", SqlParser.ParseIntCriteria("ct.nodeId", item.SelectedOperator, id, parameters)), " OR ", false);
                }

                sb.Append(sqlParser);
                sb.Append(")");
            }
        }
        private void AppendBooleanFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<BooleanFilterModel>())
            {
                if (item.Value.IncludeInQuery)
                {
                    sb.Append(@" AND ( (cmpt.alias = 'Umbraco.RecycleBin' " +
                              @"Or cmpt.alias Is Null)) ");
                }
            }
        }

        private void AppendCreatedByFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb,
            List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<CreatedByFilterModel>())
            {
                sb.Append(string.Format("AND {0}", SqlParser.ParseIntCriteria("umbracoNode.nodeUser", item.SelectedOperator, item.Value.SelectedItem.ToInt(), parameters)));
            }
        }

        private void AppendCreateDateFilters(IEnumerable<BulkManagerFilterItem> items, StringBuilder sb, List<DbParameter> parameters)
        {
            foreach (var item in items.GetSelectedItems<CreateDateFilterModel>())
            {
                sb.Append(string.Format("AND {0}", SqlParser.ParseDateCriteria("umbracoNode.createDate", item.SelectedOperator, item.Value.DateValue, parameters)));
            }
        }

        public override string Name => TranslationHelper.Localize("bulkmanager/search/selectMedia");


        /// <summary>
        /// Will be locked on trial version.
        /// </summary>
        public override bool IsSupported => ProductLicense.Instance.IsTrial() != true;
        #endregion
    }
}
