-- Stand-in schema: the Umbraco 7 tables that the plug-in's SQL and the stand-in's services use, in their
-- plainest form. {identity} and {nocase} are replaced per database (SQLite: INTEGER PRIMARY KEY AUTOINCREMENT
-- and COLLATE NOCASE, as SQL Server compares text and uniqueidentifiers without case).
CREATE TABLE umbracoNode (id {identity}, trashed bit NOT NULL DEFAULT 0, parentID int NOT NULL, nodeUser int NULL, level int NOT NULL, path nvarchar(150) NOT NULL, sortOrder int NOT NULL, uniqueID uniqueidentifier {nocase} NULL, text nvarchar(255) {nocase} NULL, nodeObjectType uniqueidentifier {nocase} NULL, createDate datetime NOT NULL);
CREATE TABLE cmsContentType (pk {identity}, nodeId int NOT NULL, alias nvarchar(255) {nocase} NULL, icon nvarchar(255) NULL, thumbnail nvarchar(255) NULL, description nvarchar(1500) NULL, isContainer bit NOT NULL DEFAULT 0, allowAtRoot bit NOT NULL DEFAULT 0);
CREATE TABLE cmsContent (pk {identity}, nodeId int NOT NULL, contentType int NOT NULL);
CREATE TABLE cmsContentVersion (id {identity}, ContentId int NOT NULL, VersionId uniqueidentifier {nocase} NOT NULL, VersionDate datetime NOT NULL);
CREATE TABLE cmsDocument (nodeId int NOT NULL, published bit NOT NULL, documentUser int NOT NULL, versionId uniqueidentifier {nocase} NOT NULL, text nvarchar(255) {nocase} NOT NULL, releaseDate datetime NULL, expireDate datetime NULL, updateDate datetime NOT NULL, templateId int NULL, newest bit NOT NULL DEFAULT 0);
CREATE TABLE cmsDocumentType (contentTypeNodeId int NOT NULL, templateNodeId int NOT NULL, IsDefault bit NOT NULL DEFAULT 0);
CREATE TABLE cmsTemplate (pk {identity}, nodeId int NOT NULL, alias nvarchar(100) {nocase} NULL, design ntext NULL);
CREATE TABLE cmsDataType (pk {identity}, nodeId int NOT NULL, propertyEditorAlias nvarchar(255) NOT NULL, dbType nvarchar(50) NOT NULL);
CREATE TABLE cmsDataTypePreValues (id {identity}, datatypeNodeId int NOT NULL, value ntext NULL, sortorder int NOT NULL, alias nvarchar(50) NULL);
CREATE TABLE cmsPropertyType (id {identity}, dataTypeId int NOT NULL, contentTypeId int NOT NULL, propertyTypeGroupId int NULL, Alias nvarchar(255) {nocase} NOT NULL, Name nvarchar(255) NULL, sortOrder int NOT NULL DEFAULT 0, mandatory bit NOT NULL DEFAULT 0, validationRegExp nvarchar(255) NULL, Description nvarchar(2000) NULL, UniqueID uniqueidentifier {nocase} NULL);
CREATE TABLE cmsPropertyData (id {identity}, contentNodeId int NOT NULL, versionId uniqueidentifier {nocase} NULL, propertytypeid int NOT NULL, dataInt int NULL, dataDecimal decimal(38,6) NULL, dataDate datetime NULL, dataNvarchar nvarchar(500) NULL, dataNtext ntext NULL);
CREATE TABLE cmsMedia (nodeId int NOT NULL, versionId uniqueidentifier {nocase} NOT NULL, mediaPath nvarchar(255) NULL);
CREATE TABLE cmsMember (nodeId int NOT NULL, Email nvarchar(1000) {nocase} NOT NULL DEFAULT '', LoginName nvarchar(1000) {nocase} NOT NULL DEFAULT '', Password nvarchar(1000) NOT NULL DEFAULT '');
CREATE TABLE cmsMemberType (pk {identity}, NodeId int NOT NULL, propertytypeId int NOT NULL, memberCanEdit bit NOT NULL DEFAULT 0, viewOnProfile bit NOT NULL DEFAULT 0, isSensitive bit NOT NULL DEFAULT 0);
CREATE TABLE cmsMember2MemberGroup (Member int NOT NULL, MemberGroup int NOT NULL);
CREATE TABLE cmsDictionary (pk {identity}, id uniqueidentifier {nocase} NOT NULL, parent uniqueidentifier {nocase} NULL, [key] nvarchar(450) {nocase} NOT NULL);
CREATE TABLE cmsLanguageText (pk {identity}, languageId int NOT NULL, UniqueId uniqueidentifier {nocase} NOT NULL, value nvarchar(1000) {nocase} NOT NULL);
CREATE TABLE umbracoLanguage (id {identity}, languageISOCode nvarchar(10) {nocase} NULL, languageCultureName nvarchar(100) NULL);
CREATE TABLE umbracoUser (id {identity}, userDisabled bit NOT NULL DEFAULT 0, userNoConsole bit NOT NULL DEFAULT 0, userName nvarchar(255) {nocase} NOT NULL, userLogin nvarchar(125) {nocase} NOT NULL, userPassword nvarchar(500) NOT NULL DEFAULT '', userEmail nvarchar(255) {nocase} NOT NULL DEFAULT '', createDate datetime NULL, updateDate datetime NULL);
CREATE TABLE umbracoRelationType (id {identity}, typeUniqueId uniqueidentifier {nocase} NOT NULL, dual bit NOT NULL, parentObjectType uniqueidentifier {nocase} NOT NULL, childObjectType uniqueidentifier {nocase} NOT NULL, name nvarchar(255) NOT NULL, alias nvarchar(100) {nocase} NULL);
CREATE TABLE umbracoRelation (id {identity}, parentId int NOT NULL, childId int NOT NULL, relType int NOT NULL, datetime datetime NOT NULL, comment nvarchar(1000) NOT NULL DEFAULT '');
CREATE TABLE umbracoMigration (id {identity}, name nvarchar(255) {nocase} NOT NULL, createDate datetime NOT NULL, version nvarchar(50) NOT NULL);
INSERT INTO umbracoNode (id, trashed, parentID, nodeUser, level, path, sortOrder, uniqueID, text, nodeObjectType, createDate) VALUES (-1, 0, -1, 0, 0, '-1', 0, '916724A5-173D-4619-B97E-B9DE133DD6F5', 'SYSTEM DATA: umbraco master root', 'EA7D8624-4CFE-4578-A871-24AA946BF34D', '2026-01-01 00:00:00');
INSERT INTO umbracoNode (id, trashed, parentID, nodeUser, level, path, sortOrder, uniqueID, text, nodeObjectType, createDate) VALUES (-20, 0, -1, 0, 0, '-1,-20', 0, '0F582A79-1E41-4CF0-BFA0-76340651891A', 'Recycle Bin', '01BB7FF2-24DC-4C0C-95A2-C24EF72BBAC8', '2026-01-01 00:00:00');
INSERT INTO umbracoNode (id, trashed, parentID, nodeUser, level, path, sortOrder, uniqueID, text, nodeObjectType, createDate) VALUES (-21, 0, -1, 0, 0, '-1,-21', 0, 'BF7C7CBC-952F-4518-97A2-69E9C7B33842', 'Recycle Bin', 'CF3D8E34-1C1C-41E9-AE56-878B57B32113', '2026-01-01 00:00:00');
INSERT INTO umbracoUser (id, userName, userLogin, userEmail, createDate, updateDate) VALUES (0, 'Administrator', 'admin', 'admin@example.org', '2026-01-01 00:00:00', '2026-01-01 00:00:00');
INSERT INTO umbracoLanguage (id, languageISOCode, languageCultureName) VALUES (1, 'en-US', 'English (United States)');
INSERT INTO umbracoRelationType (typeUniqueId, dual, parentObjectType, childObjectType, name, alias) VALUES ('4CD3AB0F-7C1A-4B52-B1A8-2E4A9F5C6D01', 1, 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'Relate Document On Copy', 'relateDocumentOnCopy');
