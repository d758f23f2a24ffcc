/*
 * Defines one installer step as a pair of install and uninstall operations.
 */
using Umbraco.Core;
using Umbraco.Core.Logging;
using Umbraco.Core.Packaging;

namespace BulkManager.Core.Installer.InstallerActions
{
    public interface IInstallerAction
    {
        void Install();
        void UnInstall();
    }
}
