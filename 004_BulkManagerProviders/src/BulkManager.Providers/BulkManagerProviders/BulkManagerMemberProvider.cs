using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.DAL;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers;
using BulkManager.Core.Info;
using BulkManager.Core.Repositories.Search;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using BulkManager.Providers.BulkManagerFilterOptionProviders.General;
using BulkManager.Providers.BulkManagerFilterOptionProviders.Members;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Helpers;
using BulkManager.Providers.Extensions;

namespace BulkManager.Providers.BulkManagerProviders
{
    [BulkManagerProvider(Id = "BulkManagerMemberProvider", SortOrder = 30, Icon = "icon-umb-members")]
    public class BulkManagerMemberProvider : BulkManagerProvider
    {      public BulkManagerMemberProvider()
        {
            
        }
        public override DataTable Search(List<BulkManagerFilterItem> queryParameters, List<ColumnInfo> columns, string orderByColumn,
            OrderByDirection orderByDirection)
        {
            var query = new StringBuilder();
            var queryParams = new List<DbParameter>();

            AppendColumnList(query, columns);
            AppendJoins(queryParameters, query, queryParams);
            AppendApprovedFilter(queryParameters, query, queryParams);
            AppendLockedFilter(queryParameters, query, queryParams);
            AppendBaseWhereClause(query);
            AppendMemberNameFilter(queryParameters, query, queryParams);
            AppendUsernameFilter(queryParameters, query, queryParams);
            AppendEmailFilter(queryParameters, query, queryParams);
            AppendApprovedCriteria(queryParameters, query, queryParams);
            AppendLockedCriteria(queryParameters, query, queryParams);
            AppendCreatedDateFilter(queryParameters, query, queryParams);
            AppendCreatedByFilter(queryParameters, query, queryParams);
            AppendIdFilter(queryParameters, query, queryParams);
            AppendOrderBy(query, orderByColumn, orderByDirection);

            return SingleTon<SearchRepository>.Instance.Search(query, queryParams, columns);
        }

        private void AppendColumnList(StringBuilder sb, List<ColumnInfo> columns)
        {

            // Generate the columns we want to pull back
            var columnNames = new StringBuilder();
            var dynamicNtextQuery = new StringBuilder();

            GenerateDynamicNtextQuery(columnNames, dynamicNtextQuery, columns);

            sb.AppendFormat(@"SELECT Members.NodeId{0},", columnNames);

            sb.Append(@"Members.mId,Members.LoginName,Members.Email,Members.memberUserName,Members.MemberPassword,Members.isLockedOut,Members.UmbracoMemberApproved,Members.LastLogin,Members.LastPasswordChangeDate,Members.LastLockoutDate,
                                    Members.FailedPasswordAttempts,Members.MemberTypeAlias,Members.MemberTypeName,Members.UmbracoMemberLockedOut,Members.UmbracoMemberComments,Members.UmbracoMemberPasswordRetrievalQuestion,Members.UmbracoMemberPasswordRetrievalAnswer,Members.MemberNodeName, Members.PropertyEditorAlias,
                                    Members.CreatorId,Members.CreateDate,Members.CreatorName,
                                    Members.MemberPropertyEditorAlias,Members.OwnerUserId,Members.OwnerUserName,Members.SortOrder, Members.JournalLogs");
            sb.Append(@"
                    FROM Members");

            sb.Append(dynamicNtextQuery);
        }

        private void AppendJoins(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> parameters)
        {
            var memNamesStr = queryParams.GetSelectedItems<TextFilterModel>()
                .Where(item => item.Value.SearchText);

            if (memNamesStr.Any())
            {
                query.Append(@" INNER JOIN ");
                foreach (var item in memNamesStr)
                {
                    var memNameStr = item.Value.Text;

                    parameters.Add(SingleTon<DBProviderFactory>.Instance.CreateParameter("memNameStr", memNameStr));

                    query.Append(string.Format(@"
                    ({0}
                    UNION
                    ", SqlParser.ParseTextCriteria("Members.LoginName", item.SelectedOperator, item.Value.Text, parameters)));
                    query.Append(string.Format(@"
                    {0}
                    UNION
                    ", SqlParser.ParseTextCriteria("Members.Email", item.SelectedOperator, item.Value.Text, parameters)));
                    query.Append(string.Format(@"
                    {0}
                    UNION
                    ", SqlParser.ParseTextCriteria("Members.memberUserName", item.SelectedOperator, item.Value.Text, parameters)));
                    query.Append(string.Format(@"
                    {0}
                    UNION
                    ", SqlParser.ParseTextCriteria("Members.UmbracoMemberComments", item.SelectedOperator, item.Value.Text, parameters)));
                    query.Append(string.Format(@"
                    {0}) AS Members ON
                    ", SqlParser.ParseTextCriteria("Members.memberNodeName", item.SelectedOperator, item.Value.Text, parameters)));

                }
            }
        }

        private void AppendApprovedFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var semanticFilter =
                queryParams.Where(p => p.Alias.Equals("umbracoMemberApproved"))
                    .GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (semanticFilter != null)
            {
                query.Append(@" 
            AND Members.UmbracoMemberApproved = 1");
            }
        }
        private void AppendLockedFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var semanticFilter =
                queryParams.Where(p => p.Alias.Equals("umbracoMemberIsLockedOut")).GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (semanticFilter != null)
            {
                query.Append(@" 
            AND Members.UmbracoMemberLockedOut = 0");
            }
        }
        public void AppendBaseWhereClause(StringBuilder sb, List<DbParameter> parameters)
        {
            sb.Append(@" 
            WHERE Members.PropertyEditorAlias = 'Umbraco.Member'");
        }

        public void AppendBaseWhereClause(StringBuilder sb)
        {
            sb.Append(@" 
            WHERE Members.PropertyEditorAlias = 'Umbraco.Member'");
        }

        private void AppendMemberNameFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> parameters)
        {
            // Append Member Name filter
            foreach (var item in queryParams.GetSelectedItems<TextFilterModel>().Where(item => !item.Value.SearchText))
            {
                query.Append(@" 
            AND (1 = 1");
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseTextCriteria("#Members.MemberNodeName", item.SelectedOperator, item.Value.Text, parameters)));
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseTextCriteria("#Members.MemberUserName", item.SelectedOperator, item.Value.Text, parameters)));
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseTextCriteria("#Members.LoginName", item.SelectedOperator, item.Value.Text, parameters)));
                query.Append(@"
            )");
            }
        }

        private void AppendUsernameFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var criteria = new StringBuilder();
            var memberTypeFilter = queryParams.Where(p =>
                p.Alias.Equals("umbracoMemberMemberTypeAlias"))
                .GetSelectedItems<ContentTypeFilterModel>().SingleOrDefault();
            if (memberTypeFilter != null)
            {
                query.Append(@" 
            AND (");
                foreach (var id in memberTypeFilter.Value.SelectedIds)
                {
                    criteria.AppendWithPrefix(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("#Members.MemberTypeAlias", memberTypeFilter.SelectedOperator, id, queryParameters)), " OR ", false);
                }
                query.Append(criteria);
                query.Append(@"
            )");
            }
        }

        private void AppendEmailFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var criteria = new StringBuilder();
            var memberTypeFilter = queryParams.Where(p =>
                p.Alias.Equals("umbracoMemberMemberTypeId"))
                .GetSelectedItems<ContentTypeFilterModel>().SingleOrDefault();
            if (memberTypeFilter != null)
            {
                query.Append(@" 
            AND (");
                foreach (var id in memberTypeFilter.Value.SelectedIds)
                {
                    criteria.AppendWithPrefix(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("#Members.MemberTypeId", memberTypeFilter.SelectedOperator, id, queryParameters)), " OR ", false);
                }
                query.Append(criteria);
                query.Append(@"
            )");
            }
        }

        private void AppendApprovedCriteria(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var semanticFilter =
                queryParams.Where(p => p.Alias.Equals("umbracoMemberApproved"))
                    .GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (semanticFilter != null)
            {
                query.Append(SqlParser.ParseIntCriteria("#Members.UmbracoMemberApproved", semanticFilter.SelectedOperator, semanticFilter.Value.BooleanSearch.ToUmbracoBooleanValue(), queryParameters));
            }
        }

        private void AppendLockedCriteria(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, List<DbParameter> queryParameters)
        {
            var semanticFilter =
                queryParams.Where(p => p.Alias.Equals("umbracoMemberIsLockedOut")).GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (semanticFilter != null)
            {
                query.Append(SqlParser.ParseIntCriteria("#Members.UmbracoMemberLockedOut", semanticFilter.SelectedOperator, semanticFilter.Value.BooleanSearch.ToUmbracoBooleanValue(), queryParameters));
            }
        }

        private void AppendIdFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query, 
            List<DbParameter> queryParameters)
        {
            // Append Id filter
            var nodeIdNumericProperties = queryParams.Where(p => p.Alias.Equals("id"))
                .GetSelectedItems<NumericFilterModel>();
            foreach (var mtModel in nodeIdNumericProperties)
            {
                if (!mtModel.Value.IncludeInQuery)
                    continue;
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("#Members.NodeId", mtModel.SelectedOperator, mtModel.Value.NumberSearch.ToInt(), queryParameters)));

            }
        }            
        private void AppendCreatedDateFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query,
            List<DbParameter> queryParameters)
        {
            // append created date filter

            var createDateFilterProperties =
                queryParams.GetSelectedItems<CreateDateFilterModel>();
            foreach (var item in createDateFilterProperties)
            {
                query.Append(SqlParser.ParseDateCriteria("#Members.CreateDate", item.SelectedOperator,
                    item.Value.DateValue,
                    queryParameters));
            }
        }
        private void AppendCreatedByFilter(IEnumerable<BulkManagerFilterItem> queryParams, StringBuilder query,
            List<DbParameter> queryParameters)
        {
            // Created by filter
            var createdByFilterProperties =
                queryParams.GetSelectedItems<CreatedByFilterModel>();
            foreach (var item in createdByFilterProperties)
            {
                query.Append(SqlParser.ParseIntCriteria("#Members.CreatorId", item.SelectedOperator, item.Value.SelectedItem.ToInt(),
                    queryParameters));
            }
        }     

        private void GenerateDynamicNtextQuery(StringBuilder columnNames, StringBuilder joins, List<ColumnInfo> columns)
        {
            foreach (var column in columns.Where(c => c.DynamicType && c.Selected))
            {
                if (column.DBType == DBType.DataNtext)
                {
                    columnNames.AppendFormat(", CAST([{0}].[{1}] AS {3}) AS [{2}]", column.Alias, column.DBType, column.Alias, CompatibilityHelper.NVarcharMaxForDataLayer);
                }
                else
                {
                    columnNames.AppendFormat(", [{0}].[{1}] AS [{2}]", column.Alias, column.DBType, column.Alias);
                }
                joins.AppendFormat(@"
                    LEFT JOIN cmsPropertyData AS [{0}] ON [{0}].contentNodeId = Members.NodeId AND ({1})", column.Alias, GetPropertyTypeCriteria(column.Alias));
            }
        }

        private StringBuilder GetPropertyTypeCriteria(string alias)
        {
            var criteria = new StringBuilder();
            var aliasParameter = SingleTon<DBProviderFactory>.Instance.CreateParameter("Alias", alias);
            using (var dr = SingleTon<DBProviderFactory>.Instance.GetData("SELECT id FROM cmsPropertyType WHERE Alias = @Alias", aliasParameter))
            {
                while (dr.Read())
                {
                    if (criteria.Length > 0)
                    {
                        criteria.Append(" OR ");
                    }
                    criteria.AppendFormat("[{0}].propertytypeid = {1}", alias, dr.GetInt("id"));
                }
            }
            return criteria;
        }

        public override List<BulkManagerFilterOption> FilterOptions()
        {
            return GenerateFilterOptions(new TextFilterOptionProvider(), new MemberGroupOptionProvider(), new MemberTypeOptionProvider(),
                new CreatedByOptionProvider(), new CreateDateOptionProvider(), new MemberApprovedOptionProvider(), new MemberLockedOptionProvider(),
                new IdOptionProvider());
        }

        public override List<ColumnInfo> GetColumns()
        {
            var columns = new List<ColumnInfo>
            {
                new ColumnInfo{Alias = "umbracoMemberId", Name = "Umb Id", DBType = DBType.DataInt, Selected = false, IsPrimaryKey = true},                    
                new ColumnInfo{Alias = "umbracoMemberFriendlyName", Name = "Friendly name", PropertyTypeAlias = "memberName", DBType = DBType.DataNvarchar, Selected = false, IsPrimaryKey = false},
                new ColumnInfo{Alias = "umbracoMemberUsername", Name = "Username (loginName)", PropertyTypeAlias = "username", DBType = DBType.DataNvarchar, Selected = true, DisplayType = "Textstring"},
                new ColumnInfo{Alias = "umbracoMemberFriendlyEmail", Name = "Friendly email (email)", PropertyTypeAlias = "email", DBType = DBType.DataNvarchar,Selected = true},
                new ColumnInfo{Alias = "umbracoMemberFriendlypassword", Name = "Friendly password (password)", PropertyTypeAlias = "password", DBType = DBType.DataNvarchar,Selected = true},
                new ColumnInfo{Alias = "umbracoMemberCreateDate", Name = "Create Date", PropertyTypeAlias = "createDate", DBType = DBType.DataDate, Selected = false},
                new ColumnInfo{Alias = "umbracoMemberMemberTypeAlias", Name = "Member Type Alias (memberTypeAlias)", PropertyTypeAlias = "memberTypeAlias", DBType = DBType.DataNvarchar, Selected = false}
            };
            columns.AddRange(GenerateFullDynamicTypesList().OrderBy(p => p.Name));

            return columns;
        }

        // Dynamic
        private List<ColumnInfo> GenerateFullDynamicTypesList()
        {

            var dynamicList = new List<ColumnInfo>();
            var query = @"SELECT DISTINCT 
cmsPropertyType.Name,
cmsPropertyType.Alias,
cmsDataType.ControlId, 
cmsDataType.DbType
FROM cmsContentType
INNER JOIN cmsMemberType ON cmsMemberType.NodeId = cmsContentType.nodeId
INNER JOIN cmsPropertyType ON cmsPropertyType.contentTypeId = cmsContentType.nodeId
INNER JOIN cmsPropertyTypeGroup ON cmsPropertyType.propertyTypeGroupId = cmsPropertyTypeGroup.id
INNER JOIN cmsDataType ON cmsDataType.nodeId = cmsPropertyType.dataTypeId";
            using (var dr = SingleTon<DBProviderFactory>.Instance.GetData(query))
            {
                while (dr.Read())
                {
                    var dbType = DBType.Parse(dr.GetString("DbType"));
                    if (dr.GetString("controlId") == "Umbraco.DateTime"
                        || dr.GetString("controlId") == "Umbraco.Dateof"
                        || dr.GetString("controlId") == "Umbraco.Date")
                    {
                        dbType = DBType.DataDate;
                    }
                    dynamicList.Add(new ColumnInfo()
                    {
                        Alias = dr.GetString("Alias"),
                        Name = dr.GetString("Alias"),
                        PropertyTypeAlias = dr.GetString("controlId"),
                        DBType = dbType,
                        Selected = false,
                        DisplayType = GetPropertyRenderType(dr.GetString("controlId")),
                        DynamicType = true
                    });
                }
            }
            return dynamicList;

        }
        public override string Name
        {
            get { return "Bulk manager members".Localize(); }
        }

        public override bool IsSupported
        {
            get { return !ProductLicense.Instance.IsTrial(); }
        }
    }
}
