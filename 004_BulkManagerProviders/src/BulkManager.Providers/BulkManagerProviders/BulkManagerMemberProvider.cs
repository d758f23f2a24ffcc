/*
 * Builds and runs the SQL for a bulk member search over Umbraco's member tables, and describes the
 * columns and filters that search offers. Search writes one query into a StringBuilder: a SELECT
 * over a derived Members table, one LEFT JOIN per selected dynamic property column, a WHERE on the
 * member object type, an AND clause per active filter, then ORDER BY. Filter values are collected
 * in one shared parameter list that goes to SearchRepository with the text. GetColumns merges
 * fixed member columns with member-type properties read from the database. Only those property
 * entries are flagged DynamicType, and that flag is what later turns them into joins.
 */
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
        /// <summary>
        /// Every filter helper writes a clause that starts with AND, so they must all run after
        /// AppendBaseWhereClause. Since the clauses are all ANDed, their order among themselves
        /// does not change the result. The parameters list is shared, so every helper adds its
        /// values to the same collection that is passed to the repository.
        /// </summary>
        public override DataTable Search(List<BulkManagerFilterItem> queryFilters, List<ColumnInfo> columns, string orderByColumn,
            OrderByDirection orderByDirection)
        {
            var query = new StringBuilder();
            var parameters = new List<DbParameter>();

            // This must come first because it writes the SELECT, the FROM and the dynamic joins,
            // and the joins have to sit before WHERE.
            AppendColumnList(query, columns);
            AppendBaseWhereClause(query);
            AppendTextSearchFilter(queryFilters, query, parameters);
            AppendMemberNameFilter(queryFilters, query, parameters);
            AppendMemberTypeFilter(queryFilters, query, parameters);
            AppendMemberGroupFilter(queryFilters, query, parameters);
            AppendApprovedCriteria(queryFilters, query, parameters);
            AppendLockedCriteria(queryFilters, query, parameters);
            AppendCreatedDateFilter(queryFilters, query, parameters);
            AppendCreatedByFilter(queryFilters, query, parameters);
            AppendIdFilter(queryFilters, query, parameters);
            // This line break keeps the last filter clause apart from the ORDER BY text.
            query.AppendLine();
            AppendOrderBy(query, orderByColumn, orderByDirection);

            return SingleTon<SearchRepository>.Instance.Search(query, parameters, columns);
        }

        /// <summary>
        /// Each fragment that GenerateDynamicColumns writes starts with a comma, so the fragments
        /// go straight after umbracoMemberId. With no dynamic columns, {0} is empty and the list
        /// continues with the comma before the fixed columns. For example, one selected dynamic
        /// column "city" gives "SELECT Members.NodeId AS umbracoMemberId, [city].[...] AS
        /// [city],Members.MemberNodeName ...".
        /// </summary>
        private void AppendColumnList(StringBuilder sb, List<ColumnInfo> columns)
        {

            // Generate the columns we want to pull back
            var columnNames = new StringBuilder();
            var dynamicJoins = new StringBuilder();

            // Both builders are filled before anything is written to sb, because the column text
            // goes into the SELECT and the joins go after FROM.
            GenerateDynamicColumns(columnNames, dynamicJoins, columns);

            sb.AppendFormat(@"SELECT Members.NodeId AS umbracoMemberId{0},", columnNames);

            // These aliases are the same Alias values that GetColumns declares for the fixed
            // columns.
            sb.Append(@"Members.MemberNodeName AS umbracoMemberFriendlyName, Members.LoginName AS umbracoMemberUsername, Members.Email AS umbracoMemberFriendlyEmail,
                                    Members.MemberPassword AS umbracoMemberFriendlypassword, Members.CreateDate AS umbracoMemberCreateDate, Members.MemberTypeAlias AS umbracoMemberMemberTypeAlias,
                                    Members.CreatorId AS umbracoMemberCreator, Members.NodeKey AS umbracoMemberKey");

            // Members: one row per member with its type and its approved and locked-out values (Umbraco's defaults where a member has none)
            sb.AppendFormat(@"
                    FROM (SELECT umbracoNode.id AS NodeId, umbracoNode.uniqueID AS NodeKey, umbracoNode.nodeObjectType AS NodeObjectType, umbracoNode.text AS MemberNodeName,
                                 umbracoNode.createDate AS CreateDate, umbracoNode.nodeUser AS CreatorId, cmsMember.LoginName, cmsMember.Email, cmsMember.Password AS MemberPassword,
                                 cmsContentType.nodeId AS MemberTypeId, cmsContentType.alias AS MemberTypeAlias,
                                 COALESCE(approved.dataInt, 1) AS Approved, COALESCE(lockedOut.dataInt, 0) AS LockedOut
                          FROM umbracoNode
                          INNER JOIN cmsMember ON cmsMember.nodeId = umbracoNode.id
                          INNER JOIN cmsContent ON cmsContent.nodeId = umbracoNode.id
                          INNER JOIN cmsContentType ON cmsContentType.nodeId = cmsContent.contentType
                          LEFT JOIN cmsPropertyType AS approvedType ON approvedType.contentTypeId = cmsContentType.nodeId AND approvedType.Alias = '{0}'
                          LEFT JOIN cmsPropertyData AS approved ON approved.contentNodeId = umbracoNode.id AND approved.propertytypeid = approvedType.id
                          LEFT JOIN cmsPropertyType AS lockedOutType ON lockedOutType.contentTypeId = cmsContentType.nodeId AND lockedOutType.Alias = '{1}'
                          LEFT JOIN cmsPropertyData AS lockedOut ON lockedOut.contentNodeId = umbracoNode.id AND lockedOut.propertytypeid = lockedOutType.id) AS Members",
                Core.Constants.Properties.MemberProperties.ApprovedPropertyAlias, Core.Constants.Properties.MemberProperties.LockedOutPropertyAlias);

            // The dynamic joins refer to Members.NodeId, so they can only follow the derived
            // table's alias and must precede the WHERE clause.
            sb.Append(dynamicJoins);
        }

        /// <summary>
        /// Only text filters with SearchText set are handled here; AppendMemberNameFilter takes the
        /// rest, so each text filter is used exactly once. Each filter adds its own AND clause, so
        /// two text filters must both match.
        /// </summary>
        private void AppendTextSearchFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            // Search text: name, login or e-mail
            foreach (var item in filters.GetSelectedItems<TextFilterModel>().Where(item => item.Value.SearchText))
            {
                // With an operator other than Not and the text "ann", this becomes "AND
                // (name-criteria OR login-criteria OR email-criteria)".
                query.Append(string.Format(@" 
            AND {0}", ParseTextCriteria(item.SelectedOperator, item.Value.Text, parameters, "Members.MemberNodeName", "Members.LoginName", "Members.Email")));
            }
        }

        public void AppendBaseWhereClause(StringBuilder sb, List<DbParameter> parameters)
        {
            AppendBaseWhereClause(sb);
        }

        public void AppendBaseWhereClause(StringBuilder sb)
        {
            // This is the only clause without a leading AND, so it must be written before any
            // filter. It keeps only rows whose nodeObjectType is Umbraco's member object type.
            sb.AppendFormat(@" 
            WHERE Members.NodeObjectType = '{0}'", global::Umbraco.Core.Constants.ObjectTypes.Member);
        }

        /// <summary>
        /// The same as the text search, except that e-mail is not searched, and it applies to text
        /// filters with SearchText false.
        /// </summary>
        private void AppendMemberNameFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            // Append Member Name filter: name or login
            foreach (var item in filters.GetSelectedItems<TextFilterModel>().Where(item => !item.Value.SearchText))
            {
                query.Append(string.Format(@" 
            AND {0}", ParseTextCriteria(item.SelectedOperator, item.Value.Text, parameters, "Members.MemberNodeName", "Members.LoginName")));
            }
        }

        /// <summary>
        /// The criteria on several fields: one of them matches, or with "not equals" none of them is the value.
        /// </summary>
        private static string ParseTextCriteria(string condition, string value, List<DbParameter> parameters, params string[] fields)
        {
            // Each field gets its own SqlParser criterion, which may add values to parameters. For
            // example, the Not operator on name and login gives "(crit1 AND crit2)", so neither
            // field may hold the value. Any other operator gives "(crit1 OR crit2)".
            return string.Format("({0})", string.Join(OrSeparator(condition), fields.Select(field => SqlParser.ParseTextCriteria(field, condition, value, parameters))));
        }

        private static string OrSeparator(string condition)
        {
            // A negated criterion on each field must be joined with AND so that no field matches.
            // Joining with OR would pass any row where just one field differs.
            return condition == FilterOperators.Not ? " AND " : " OR ";
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if more than one selected member-type
        /// item has the memberTypeAlias alias. With none, no clause is added.
        /// </summary>
        private void AppendMemberTypeFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            var criteria = new StringBuilder();
            var memberTypeFilter = filters.Where(p =>
                p.Alias.Equals("memberTypeAlias"))
                .GetSelectedItems<ContentTypeFilterModel>().SingleOrDefault();
            if (memberTypeFilter != null)
            {
                query.Append(@" 
            AND (");
                foreach (var id in memberTypeFilter.Value.SelectedIds)
                {
                    // The selected ids are joined with OR, or with AND under Not. Types 3 and 4
                    // with Equals therefore match either type, while Not excludes both.
                    criteria.AppendWithPrefix(SqlParser.ParseIntCriteria("Members.MemberTypeId", memberTypeFilter.SelectedOperator, id, parameters), OrSeparator(memberTypeFilter.SelectedOperator), false);
                }
                query.Append(criteria);
                query.Append(@"
            )");
            }
        }

        private void AppendMemberGroupFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            var criteria = new StringBuilder();
            var memberGroupFilter = filters.Where(p =>
                p.Alias.Equals("memberGroup"))
                .GetSelectedItems<ContentTypeFilterModel>().SingleOrDefault();
            if (memberGroupFilter != null)
            {
                // Negation is applied at the IN level here. The inner criteria always use Equals
                // joined with OR, so the subquery lists members in any selected group. For
                // example, groups 5 and 7 with Not give "Members.NodeId NOT IN (SELECT Member ...
                // WHERE MemberGroup = .. OR MemberGroup = ..)", which excludes members of either
                // group.
                query.Append(string.Format(@" 
            AND Members.NodeId {0} (SELECT Member FROM cmsMember2MemberGroup WHERE ", memberGroupFilter.SelectedOperator == FilterOperators.Not ? "NOT IN" : "IN"));
                foreach (var id in memberGroupFilter.Value.SelectedIds)
                {
                    criteria.AppendWithPrefix(SqlParser.ParseIntCriteria("MemberGroup", FilterOperators.Equals, id, parameters), " OR ", false);
                }
                query.Append(criteria);
                query.Append(@"
            )");
            }
        }

        /// <summary>
        /// Members.Approved is COALESCEd to 1 in the derived table, so a member with no stored
        /// value counts as approved. ToUmbracoBooleanValue turns the boolean choice into the
        /// integer that ParseIntCriteria compares.
        /// </summary>
        private void AppendApprovedCriteria(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            var approvedFilter =
                filters.Where(p => p.Alias.Equals("isApproved"))
                    .GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (approvedFilter != null)
            {
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("Members.Approved", approvedFilter.SelectedOperator, approvedFilter.Value.BooleanSearch.ToUmbracoBooleanValue(), parameters)));
            }
        }

        /// <summary>
        /// Members.LockedOut is COALESCEd to 0, so a member with no stored value counts as not
        /// locked out when this filter runs.
        /// </summary>
        private void AppendLockedCriteria(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, List<DbParameter> parameters)
        {
            var lockedOutFilter =
                filters.Where(p => p.Alias.Equals("isLockedOut")).GetSelectedItems<BooleanFilterModel>().SingleOrDefault();
            if (lockedOutFilter != null)
            {
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("Members.LockedOut", lockedOutFilter.SelectedOperator, lockedOutFilter.Value.BooleanSearch.ToUmbracoBooleanValue(), parameters)));
            }
        }

        private void AppendIdFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query, 
            List<DbParameter> parameters)
        {
            // Append Id filter
            var nodeIdNumericProperties = filters.Where(p => p.Alias.Equals(Constants.FilterProviders.AliasId))
                .GetSelectedItems<NumericFilterModel>();
            foreach (var idFilter in nodeIdNumericProperties)
            {
                // An id filter whose IncludeInQuery is false is skipped. Every other one adds its
                // own AND clause, so a filter for over 10 and one for under 20 together give a
                // range.
                if (!idFilter.Value.IncludeInQuery)
                    continue;
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("Members.NodeId", idFilter.SelectedOperator, idFilter.Value.NumberSearch.ToInt(), parameters)));

            }
        }            
        /// <summary>
        /// No alias check is made here, so every selected CreateDateFilterModel item is compared
        /// against Members.CreateDate, and each one is ANDed in.
        /// </summary>
        private void AppendCreatedDateFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query,
            List<DbParameter> parameters)
        {
            // append created date filter

            var createDateFilterProperties =
                filters.GetSelectedItems<CreateDateFilterModel>();
            foreach (var item in createDateFilterProperties)
            {
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseDateCriteria("Members.CreateDate", item.SelectedOperator,
                    item.Value.DateValue,
                    parameters)));
            }
        }
        /// <summary>
        /// The selected item is converted with ToInt and compared with Members.CreatorId, which is
        /// umbracoNode.nodeUser in the derived table. Several items are ANDed together.
        /// </summary>
        private void AppendCreatedByFilter(IEnumerable<BulkManagerFilterItem> filters, StringBuilder query,
            List<DbParameter> parameters)
        {
            // Created by filter
            var createdByFilterProperties =
                filters.GetSelectedItems<CreatedByFilterModel>();
            foreach (var item in createdByFilterProperties)
            {
                query.Append(string.Format(@" 
            AND {0}", SqlParser.ParseIntCriteria("Members.CreatorId", item.SelectedOperator, item.Value.SelectedItem.ToInt(),
                    parameters)));
            }
        }     

        /// <summary>
        /// Only columns that are both DynamicType and Selected are handled. Each one uses its Alias
        /// as a table alias and reads the cmsPropertyData field named by its DBType. The column
        /// header is the Alias, so it lines up with GetColumns.
        /// </summary>
        private void GenerateDynamicColumns(StringBuilder columnNames, StringBuilder joins, List<ColumnInfo> columns)
        {
            foreach (var column in columns.Where(c => c.DynamicType && c.Selected))
            {
                // SQL Server cannot sort or compare ntext values, so ntext columns are cast to the
                // data layer's nvarchar(max) type. Other types are selected as they are.
                if (column.DBType == DBType.DataNtext)
                {
                    columnNames.AppendFormat(", CAST([{0}].[{1}] AS {3}) AS [{2}]", column.Alias, column.DBType, column.Alias, CompatibilityHelper.NVarcharMaxForDataLayer);
                }
                else
                {
                    columnNames.AppendFormat(", [{0}].[{1}] AS [{2}]", column.Alias, column.DBType, column.Alias);
                }
                // A LEFT JOIN keeps members that have no value for this property; their column
                // comes back as NULL.
                joins.AppendFormat(@"
                    LEFT JOIN cmsPropertyData AS [{0}] ON [{0}].contentNodeId = Members.NodeId AND ({1})", column.Alias, GetPropertyTypeCriteria(column.Alias));
            }
        }

        /// <summary>
        /// This looks up every property type that has the alias, across all content types, and
        /// joins their ids with OR. For example, alias "city" with ids 12 and 40 gives
        /// "[city].propertytypeid = 12 OR [city].propertytypeid = 40". It runs one database query
        /// per dynamic column on every search.
        /// </summary>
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
            // These providers make up the filter list for members. The Append methods in Search
            // match the filters they produce by alias or by model type.
            return GenerateFilterOptions(new TextFilterOptionProvider(), new MemberGroupOptionProvider(), new MemberTypeOptionProvider(),
                new CreatedByOptionProvider(), new CreateDateOptionProvider(), new MemberApprovedOptionProvider(), new MemberLockedOptionProvider(),
                new IdOptionProvider());
        }

        /// <summary>
        /// The fixed columns come first. Their Alias values match the SELECT aliases in
        /// AppendColumnList, and umbracoMemberId is marked as the primary key.
        /// </summary>
        public override List<ColumnInfo> GetColumns()
        {
            var columns = new List<ColumnInfo>
            {
                new ColumnInfo{Alias = "umbracoMemberId", Name = "Umb Id", DBType = DBType.DataInt, Selected = false, IsPrimaryKey = true},                    
                new ColumnInfo{Alias = "umbracoMemberFriendlyName", Name = "Friendly name", PropertyTypeAlias = "__BulkManager.MemberName", DBType = DBType.DataNvarchar, Selected = false, IsPrimaryKey = false},
                new ColumnInfo{Alias = "umbracoMemberUsername", Name = "Username (loginName)", PropertyTypeAlias = "username", DBType = DBType.DataNvarchar, Selected = true, DisplayType = "Textstring"},
                new ColumnInfo{Alias = "umbracoMemberFriendlyEmail", Name = "Friendly email (email)", PropertyTypeAlias = "__BulkManager.EmailAddress", DBType = DBType.DataNvarchar,Selected = true},
                new ColumnInfo{Alias = "umbracoMemberFriendlypassword", Name = "Friendly password (password)", PropertyTypeAlias = "password", DBType = DBType.DataNvarchar,Selected = true},
                new ColumnInfo{Alias = "umbracoMemberCreateDate", Name = "Create Date", PropertyTypeAlias = "createDate", DBType = DBType.DataDate, Selected = false},
                new ColumnInfo{Alias = "umbracoMemberMemberTypeAlias", Name = "Member Type Alias (memberTypeAlias)", PropertyTypeAlias = "memberTypeAlias", DBType = DBType.DataNvarchar, Selected = false},
                new ColumnInfo{Alias = "umbracoMemberCreator", Name = "Creator", PropertyTypeAlias = "__BulkManager.UserName", DBType = DBType.DataInt, Selected = false},
                new ColumnInfo{Alias = "umbracoMemberKey", Name = "Udi", PropertyTypeAlias = "__BulkManager.MemberUdi", DBType = DBType.DataNvarchar, Selected = false}
            };
            // The dynamic columns are ordered by Name. GenerateFullDynamicTypesList sets Name to
            // the alias, so this sorts them by alias.
            columns.AddRange(GenerateFullDynamicTypesList().OrderBy(p => p.Name));

            return columns;
        }

        // Dynamic
        private List<ColumnInfo> GenerateFullDynamicTypesList()
        {

            var dynamicList = new List<ColumnInfo>();
            // DISTINCT is applied over all four selected values. A property alias shared by
            // several member types appears once only when its name, editor and stored type are all
            // the same; otherwise it appears more than once.
            var query = @"SELECT DISTINCT 
cmsPropertyType.Name,
cmsPropertyType.Alias,
cmsDataType.propertyEditorAlias AS controlId, 
cmsDataType.dbType AS DbType
FROM cmsContentType
INNER JOIN cmsMemberType ON cmsMemberType.NodeId = cmsContentType.nodeId
INNER JOIN cmsPropertyType ON cmsPropertyType.contentTypeId = cmsContentType.nodeId
INNER JOIN cmsDataType ON cmsDataType.nodeId = cmsPropertyType.dataTypeId";
            using (var dr = SingleTon<DBProviderFactory>.Instance.GetData(query))
            {
                while (dr.Read())
                {
                    // The stored type is read first and then overridden for date editors.
                    var dbType = DBType.Parse(dr.GetString("DbType"));
                    // These three editors are treated as dates whatever dbType their data type
                    // stores, so their columns are typed DataDate.
                    if (dr.GetString("controlId") == "Umbraco.DateTime"
                        || dr.GetString("controlId") == "Umbraco.Dateof"
                        || dr.GetString("controlId") == "Umbraco.Date")
                    {
                        dbType = DBType.DataDate;
                    }
                    // Name is set from Alias, not from the property's Name column.
                    // PropertyTypeAlias holds the editor alias.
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
            // The display name is localized each time it is read.
            get { return "Bulk manager members".Localize(); }
        }

        public override bool IsSupported
        {
            // The provider reports itself as unsupported while ProductLicense says the install is
            // a trial.
            get { return !ProductLicense.Instance.IsTrial(); }
        }
    }
}
