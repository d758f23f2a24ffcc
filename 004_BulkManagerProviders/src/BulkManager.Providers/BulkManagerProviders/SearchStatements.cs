namespace BulkManager.Providers.BulkManagerProviders
{
    /// <summary>
    /// The SQL text of the document search (BulkManagerContentProvider), over Umbraco 7's tables, for SQL Server and SQLite alike:
    /// SELECT Documents.*[, property columns] FROM (the documents: their node, newest version and published version) AS Documents
    /// [LEFT JOIN cmsPropertyData per property column] WHERE 1 = 1 [AND filter]... [ORDER BY].
    /// </summary>
    public static class SearchStatements
    {
        #region Result columns (aliases of the Documents table)

        public const string NodeId = "NodeId";
        public const string NodeGuid = "UniqueId";
        public const string NodeName = "NodeName";
        public const string NodeLevel = "Level";
        public const string NodePath = "Path";
        public const string NodeCreateDate = "CreateDate";
        public const string NodeCreatorName = "CreatorName";
        public const string NodeUpdateDate = "UpdateDate";
        public const string NodeUserId = "UserId";

        /// <summary>The name of the newest version (a result column and a filter field).</summary>
        public const string ContentVersionsNewName = "VersionName";

        #endregion

        #region Base query

        public const string SelectStatementStart = "SELECT Documents.*{0} FROM (SELECT umbracoNode.id AS [NodeId], umbracoNode.uniqueID AS [UniqueId], umbracoNode.text AS [NodeName], "
            + "umbracoNode.level AS [Level], umbracoNode.path AS [Path], umbracoNode.parentID AS [ParentId], umbracoNode.trashed AS [Trashed], "
            + "umbracoNode.createDate AS [CreateDate], umbracoNode.nodeUser AS [CreatorId], umbracoUser.userName AS [CreatorName], cmsContent.contentType AS [ContentTypeId], "
            + "cmsDocument.text AS [VersionName], cmsDocument.versionId AS [NodeVersionId], cmsDocument.updateDate AS [UpdateDate], cmsDocument.documentUser AS [UserId], "
            + "cmsDocument.templateId AS [TemplateId], cmsDocument.published AS [Published], PublishedDocument.versionId AS [PublishedVersionId], PublishedDocument.text AS [PublishedName]";

        /// <summary>The node, its document type, its newest version, its published version (if any) and its creator.</summary>
        public const string BaseJoinStatement = " FROM umbracoNode"
            + " INNER JOIN cmsContent ON cmsContent.nodeId = umbracoNode.id"
            + " INNER JOIN cmsDocument ON cmsDocument.nodeId = umbracoNode.id AND cmsDocument.newest = 1"
            + " LEFT JOIN cmsDocument AS PublishedDocument ON PublishedDocument.nodeId = umbracoNode.id AND PublishedDocument.published = 1"
            + " LEFT JOIN umbracoUser ON umbracoUser.id = umbracoNode.nodeUser";

        public const string BaseWhereStatement = " WHERE 1 = 1";

        public const string BaseNodeIdWhereStatement = " AND umbracoNode.nodeObjectType = 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972'";

        public const string BaseSubSelectStart = ") AS Documents";

        /// <summary>Nothing stands between the documents and the joins of their property columns.</summary>
        public const string BaseSubSelectStatement = "";

        public const string BaseSubSelectEnd = " WHERE 1 = 1";

        #endregion

        #region Property columns

        /// <summary>{0} property alias, {1} cmsPropertyData column (DBType), {2} column alias.</summary>
        public const string SelectColumns = ", [{0}].[{1}] AS [{2}]";

        /// <summary>As SelectColumns, {3} the type an ntext value is cast to.</summary>
        public const string SelectColumnsIfNtext = ", CAST([{0}].[{1}] AS {3}) AS [{2}]";

        /// <summary>{0} property alias, {1} its property type ids (AppendPropertyTypeAliasAndId joined by QueryOrSeparator): the newest version's value.</summary>
        public const string JoinColumns = " LEFT JOIN cmsPropertyData AS [{0}] ON [{0}].contentNodeId = Documents.NodeId AND [{0}].versionId = Documents.NodeVersionId AND ({1})";

        public const string GetProperytypeId = "SELECT id FROM cmsPropertyType WHERE Alias = @PropertyAlias";

        public const string AppendPropertyTypeAliasAndId = "[{0}].propertytypeid = {1}";

        #endregion

        #region Filters

        public const string QueryOrSeparator = " OR ";
        public const string QueryAndSeparator = " AND ";
        public const string OpenParanthese = " AND (";
        public const string OpenParantheseWithAnd = " AND (";
        public const string CloseParanthese = ")";
        public const string QueryFormat = " AND {0}";
        public const string QueryAppenderNodeName = "{0}";
        public const string QueryNewName = " OR {0}";
        public const string IncludeGrandChildren = " AND (";
        public const string WithUpdateDateEnabled = " AND Documents.UpdateDate IS NOT NULL";

        public const string UnpublishedState = "Documents.PublishedVersionId IS NULL";
        public const string PendingState = "(Documents.Published = 0 AND Documents.PublishedVersionId IS NOT NULL)";
        public const string PublishedState = "Documents.Published = 1";

        public const string NodeIsRecycleBin = " AND Documents.Trashed = 1";
        public const string NodeIsNotRecycleBin = " AND Documents.Trashed = 0";

        // conditions of the SqlParser
        public const string EqualsOperator = "Equals";
        public const string NotEqualsOperator = "NotEquals";
        public const string LikeOperator = "StartsWith";

        public const string NameFilterModelColumnName = "Documents.NodeName";
        public const string DocumentVersionsNewName = "Documents.PublishedName";
        public const string NodePathFilterModelColumnName = "Documents.Path";
        public const string NodeIdColumnName = "Documents.NodeId";
        public const string NodePathToIDFilterModelColumnName = "Documents.NodeId";
        public const string NodeParentIdFilterModelColumnName = "Documents.ParentId";
        public const string NodeCreateDateFilterModelColumnName = "Documents.CreateDate";
        public const string NodeUpdateDatefilterModelColumnName = "Documents.UpdateDate";
        public const string CreatorFilterModelColumnName = "Documents.CreatorId";
        public const string TemplateFilterModelColumnName = "Documents.TemplateId";
        public const string ContentTypeFilterModelColumnName = "Documents.ContentTypeId";
        public const string NodeLevelColumnName = "Documents.Level";

        #endregion
    }
}
