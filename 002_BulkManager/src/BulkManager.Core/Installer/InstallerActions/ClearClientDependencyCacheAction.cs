/*
 * Makes ClientDependency serve fresh CSS and JS by incrementing the version attribute in
 * ClientDependency.config and then deleting the files in App_Data/TEMP/ClientDependency. Install
 * and UnInstall run the same two steps in the same order. Each step catches and logs its own
 * failure, so a failure in the version update doesn't stop the file cleanup.
 */
using System;
using System.IO;
using System.Xml.Linq;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers;
using BulkManager.Core.Installer.InstallerActions;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;

namespace BulkManager.Core.Installer.InstallerActions
{
    public class ClearClientDependencyCacheAction : IInstallerAction
    {
        public void Install()
        {
            this.UpdateVersion();
            this.ClearFiles();
        }
        public void UnInstall()
        {
            this.UpdateVersion();
            this.ClearFiles();
        }

        private void UpdateVersion()
        {
            try
            {
                // LoadConfiguration opens the file read-only and closes it before Save writes back
                // to the same path.
                var configXml = LoadConfiguration(IOHelper.MapPath("~/Config/ClientDependency.config"));
                var element = configXml.SelectSingleNode("clientDependency");
                // E.g. version="5" becomes 6.
                int version = element.GetAttributeValue("version").ToInt();
                version++;
                element.SetAttributeValue("version", version);
                configXml.Save(IOHelper.MapPath("~/Config/ClientDependency.config"));
            }
            catch (Exception ex)
            {
                LogHelper.LogError<ClearClientDependencyCacheAction>("Error clearing ClientDependency Version", ex);
            }
        }

        private void ClearFiles()
        {
            try
            {
                // Only files directly in the folder are deleted, not subfolders; a missing folder
                // throws and is logged.
                var files = Directory.GetFiles(IOHelper.MapPath(@"/App_Data/TEMP/ClientDependency"));
                foreach (var file in files)
                {
                    File.Delete(file);
                }

            }
            catch (Exception ex)
            {
                LogHelper.LogError<ClearClientDependencyCacheAction>("Could not clear the ClientDependency folder, old CSS and JS items will still be cached internally by ClientDependency", ex);
            }
        }

        private static XDocument LoadConfiguration(string filePath)
        {
            XDocument document = null;

            // FileShare.Read lets other readers open the file while it is being loaded.
            var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

            using (fileStream)
            {
                document = XDocument.Load(fileStream);
            }

            return document;
        }
    }
}
