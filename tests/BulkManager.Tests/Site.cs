/*
 * Gives each test class its own temporary folder booted as a site, and sends requests through the
 * host's Program, checking the status and parsing the JSON reply. Database is read from the static
 * ApplicationContext.Current on each access rather than stored, and that static is shared by the
 * whole process, which is why parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Net;
using BulkManager.Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Umbraco.Core;
using Umbraco.Core.Persistence;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BulkManager.Tests
{
    /// <summary>
    /// A started site on a new SQLite database (one per test class), with requests through the example host's pipeline.
    /// </summary>
    public class Site : IDisposable
    {
        public Site()
        {
            Folder = Path.Combine(Path.GetTempPath(), "bulkmanager-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Start();
        }

        public string Folder { get; }

        public UmbracoDatabase Database => ApplicationContext.Current.DatabaseContext.Database;

        /// <summary>Starts (again) on this site's database, as the host does.</summary>
        public void Start()
        {
            Program.Boot(Folder);
        }

        public JToken Get(string path, HttpStatusCode expected = HttpStatusCode.OK)
        {
            return Send("GET", path, null, expected);
        }

        public JToken Post(string path, object body, HttpStatusCode expected = HttpStatusCode.OK)
        {
            // String bodies are sent unchanged, as JSON already written; any other object is
            // serialized first.
            return Send("POST", path, body is string ? (string)body : JsonConvert.SerializeObject(body), expected);
        }

        private JToken Send(string method, string path, string json, HttpStatusCode expected)
        {
            using (var response = Program.Send(method, path, json).Result)
            {
                // Blocks on the async calls; a missing body reads as empty, and the method then
                // returns null instead of parsing.
                var content = response.Content != null ? response.Content.ReadAsStringAsync().Result : string.Empty;
                // The failure message carries the method, the path, the actual status and the
                // body.
                Assert.True(expected == response.StatusCode, string.Format("{0} {1}: {2} {3}", method, path, response.StatusCode, content));
                return string.IsNullOrEmpty(content) ? null : JToken.Parse(content);
            }
        }

        public void Dispose()
        {
            try
            {
                // An IOException while deleting is ignored and leaves the folder in place.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
