/*
 * Defines the dashboard and license-upload models. Their message and status members are created on
 * first read, so callers can add to them without null checks. FileModel turns an upload
 * description into a full path that is checked to lie inside the bulk manager temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BulkManager.UI.Model;
using Newtonsoft.Json;

namespace Bulkmanager.Model
{
    public class DashboardModel
    {
        private List<string> _validationMessages;

        [JsonProperty("pageName")]
        public string PageName { get; set; }

        [JsonProperty("path")]
        public string[] Path { get; set; }

        [JsonProperty("showLicenseDashboard")]
        public bool ShowLicenseDashboard { get; set; }

        /// <summary>
        /// Computed from the messages, so adding any validation message marks the dashboard as
        /// invalid.
        /// </summary>
        [JsonProperty("isInValid")]
        public bool IsInValid => ValidationMessages.Any();

        [JsonProperty("validationMessages")]
        public List<string> ValidationMessages => _validationMessages ?? (_validationMessages = new List<string>());
    }

    namespace Dashboard
    {

        public class FileModel
        {
            public string FileName { get; set; }
            public string UniqueFileName { get; set; }
            public string TempFolder { get; set; }

            /// <summary>
            /// Builds the path from TempFolder and UniqueFileName, normalizes it, and then requires
            /// it to start with the temp folder path. Segments such as ".." that climb out of the
            /// folder make this throw instead of returning.
            /// </summary>
            public string GetFileOnDisk()
            {
                var baseFolder = Path.GetFullPath(BulkManager.Core.Helpers.IOHelper.MapPath(BulkManager.Core.Constants.FileLocations.BulkManagerTempFolder));
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // The trailing separator stops a sibling folder whose name only starts with
                    // the same text from passing the prefix test.
                    baseFolder += Path.DirectorySeparatorChar;
                }

                var filePath = Path.GetFullPath(BulkManager.Core.Helpers.IOHelper.MapPath(string.Format("{0}{1}/{2}", BulkManager.Core.Constants.FileLocations.BulkManagerTempFolder, TempFolder, UniqueFileName)));
                if (!filePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("The file is not located in the upload folder");
                }

                return filePath;
            }
        }

        public class UploadLicenseModel
        {
            private StatusMessage _statusMessage;
            private List<string> _validationMessages;

            [JsonProperty("notificationStatus")]
            public StatusMessage NotificationStatus => _statusMessage ?? (_statusMessage = new StatusMessage());

            [JsonProperty("validationMessages")]
            public List<string> ValidationMessages => _validationMessages ?? (_validationMessages = new List<string>());
        }
    }
}
