/*
 * Creates the database table for DTO type T when it doesn't already exist, using the table name
 * from DTOHelper and Umbraco's schema helper. UnInstall does nothing, so these tables are not
 * dropped here.
 */
using BulkManager.Core.Helpers;
using BulkManager.Extensions.Helpers;
using Umbraco.Core.Logging;
using Umbraco.Core.ObjectResolution;
using Umbraco.Core.Persistence;
using Umbraco.Core.Persistence.SqlSyntax;

namespace BulkManager.Core.Installer.InstallerActions
{
    public class CreateDTO<T> : IInstallerAction where T : new()
    {
        public void Install()
        {
            try
            {
                var databaseSchemaHelper = new DatabaseSchemaHelper(ContextHelper.DataBase, ResolverBase<LoggerResolver>.Current.Logger, SqlSyntaxContext.SqlSyntaxProvider);
                if (!databaseSchemaHelper.TableExist(DTOHelper.GetTableName(typeof(T))))
                {                    
                    // The false argument means an existing table isn't overwritten.
                    databaseSchemaHelper.CreateTable<T>(false);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged, not rethrown; the last SQL command is added to the message
                // when it can be read, and any failure reading it is ignored.
                var command = "unknown";
                try { command = string.Format("DB command {0}", ContextHelper.DataBase.LastCommand); } catch { }
                LogHelper.LogError<CreateDTO<T>>(string.Format("Error creating table, {0}", command), ex);
            }
        }

        public void UnInstall()
        { }
    }
}
