/*
 * Drives the licence upload and the licence check through the upload and dashboard routes, on a
 * site rooted in its own temporary folder. The LicenseTests constructor runs before every test and
 * writes a placeholder into bin, so each test starts from "older licence" and can check whether
 * that file was replaced. Upload posts multipart form data and returns the JSON that names the
 * temporary file; ProcessLicense then receives that JSON. None of the files is a valid licence, so
 * the check keeps reporting a trial.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using BulkManager.Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BulkManager.Tests
{
    /// <summary>A site whose root (~/) is its own temporary folder, with the plug-in's language file.</summary>
    public class LicenseSite : Site
    {
        public LicenseSite()
        {
            // The English language file is copied from the test output, so the message keys
            // resolve to the texts asserted below.
            var lang = Path.Combine(Folder, "App_Plugins", "BulkManager", "Lang");
            Directory.CreateDirectory(lang);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Plugins", "BulkManager", "Lang", "en-US.xml"), Path.Combine(lang, "en-US.xml"));
            // bin holds the licence file that the tests read and that ProcessLicense replaces.
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            Program.Boot(Folder, Folder);
        }
    }

    public class LicenseTests : IClassFixture<LicenseSite>
    {
        private readonly LicenseSite site;
        private readonly string licenseFile;

        public LicenseTests(LicenseSite site)
        {
            this.site = site;
            // xUnit creates a new test-class instance for each test, so this reset runs before
            // every test even though the fixture is shared.
            licenseFile = Path.Combine(site.Folder, "bin", "bulkmanager.lic");
            File.WriteAllText(licenseFile, "older licence");
        }

        [Fact]
        public void The_dashboard_shows_the_licence_dashboard_with_the_refusal()
        {
            var dashboard = site.Get("bulkmanager/BulkManagerDashboardApi/Initialize");

            Assert.Equal("Bulk Manager", (string)dashboard["pageName"]);
            Assert.True((bool)dashboard["showLicenseDashboard"]);
            Assert.Equal(new[] { "No valid license found: Bulk Manager runs as a trial." }, dashboard["validationMessages"].ToObject<string[]>());
        }

        [Fact]
        public void A_file_that_is_no_licence_answers_the_error_and_leaves_bin_untouched()
        {
            var file = Upload("licence", "notes.txt", "some notes");
            Assert.Equal("notes.txt", (string)file["FileName"]);
            // The upload lands under app_data/temp/bulkmanager/<folderName> under UniqueFileName,
            // while FileName keeps the name that was sent.
            Assert.Equal("some notes", File.ReadAllText(Path.Combine(site.Folder, "app_data", "temp", "bulkmanager", "licence", (string)file["UniqueFileName"])));

            var result = site.Post("bulkmanager/BulkManagerDashboardApi/ProcessLicense", file);

            Assert.True((bool)result["notificationStatus"]["isError"]);
            Assert.Equal(new[] { "Uploaded file is not a license file" }, result["validationMessages"].ToObject<string[]>());
            // bin still holds only the placeholder, and its text is unchanged.
            Assert.Equal(new[] { licenseFile }, Directory.GetFiles(Path.Combine(site.Folder, "bin")));
            Assert.Equal("older licence", File.ReadAllText(licenseFile));
        }

        [Fact]
        public void A_licence_file_replaces_the_one_in_bin_and_the_check_still_refuses()
        {
            // A file named site.lic is accepted, unlike notes.txt above, although its text is no
            // real licence.
            var file = Upload("licence", "site.lic", "new licence");

            var result = site.Post("bulkmanager/BulkManagerDashboardApi/ProcessLicense", file);

            Assert.False((bool)result["notificationStatus"]["isError"]);
            Assert.Equal("new licence", File.ReadAllText(licenseFile));
            // The temporary copy is removed after processing; the pattern matches any unique name
            // ending in site.lic.
            Assert.Empty(Directory.GetFiles(Path.Combine(site.Folder, "app_data", "temp", "bulkmanager", "licence"), "*site.lic"));
            var license = site.Get("bulkmanager/BulkManagerApi/LicenseInfo");
            // The new text is not a valid licence, so the check reports both an error and a trial.
            Assert.True((bool)license["licenseError"]);
            Assert.True((bool)license["trialLicense"]);
        }

        [Fact]
        public void Files_outside_the_upload_folder_are_refused()
        {
            // A folderName that climbs out with ../ is refused with 400 at upload time.
            Upload("../../bin", "site.lic", "new licence", HttpStatusCode.BadRequest);

            // A TempFolder that climbs out makes ProcessLicense fail with 500, and the placeholder
            // stays as it was.
            site.Post("bulkmanager/BulkManagerDashboardApi/ProcessLicense", new { FileName = "bulkmanager.lic", UniqueFileName = "bulkmanager.lic", TempFolder = "../../../bin" }, HttpStatusCode.InternalServerError);

            Assert.Equal("older licence", File.ReadAllText(licenseFile));
        }

        private static JToken Upload(string folderName, string fileName, string text, HttpStatusCode expected = HttpStatusCode.OK)
        {
            var content = new MultipartFormDataContent();
            content.Add(new StringContent(folderName), "folderName");
            content.Add(new StringContent(text), "file", fileName);
            using (var response = Program.Send("POST", "bulkmanager/FileUploadApi/Upload", content).Result)
            {
                // The body is kept as text for the failure message and parsed only when non-empty;
                // a bodiless answer gives null.
                var body = response.Content != null ? response.Content.ReadAsStringAsync().Result : null;
                Assert.True(expected == response.StatusCode, response.StatusCode + " " + body);
                return string.IsNullOrEmpty(body) ? null : JToken.Parse(body);
            }
        }
    }
}
