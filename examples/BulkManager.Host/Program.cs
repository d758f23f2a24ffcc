using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Umbraco.Core;

namespace BulkManager.Host
{
    /// <summary>
    /// The example host: boots the stand-in Umbraco on the database of App.config, runs the plug-in's
    /// ApplicationEventHandlers as Umbraco does at start, then sends one back-office request through the
    /// Web API pipeline in memory and prints its status and body.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: BulkManager.Host.exe [-data DIR] [-root DIR] GET|POST <area/controller/action?query> [@file.json | json]";

        public static int Main(string[] args)
        {
            var arguments = args.ToList();
            var dataDirectory = TakeOption(arguments, "-data") ?? Directory.GetCurrentDirectory();
            var root = TakeOption(arguments, "-root");
            if (arguments.Count < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            Boot(dataDirectory, root);
            var body = arguments.Count > 2 ? arguments[2] : null;
            if (body != null && body.StartsWith("@"))
            {
                body = File.ReadAllText(body.Substring(1));
            }

            using (var response = Send(arguments[0], arguments[1], body).Result)
            {
                Console.WriteLine("HTTP {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                Console.WriteLine(Format(response.Content != null ? response.Content.ReadAsStringAsync().Result : string.Empty));
                return response.IsSuccessStatusCode ? 0 : 1;
            }
        }

        /// <summary>
        /// Starts Umbraco on the SQLite database in the data folder, with the site's root (~/) in root, and signs in the back-office user.
        /// </summary>
        public static ApplicationContext Boot(string dataDirectory, string root = null)
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetFullPath(dataDirectory) + Path.DirectorySeparatorChar);
            KeepConfiguration();
            if (root != null)
            {
                Umbraco.Core.IO.IOHelper.Root = Path.GetFullPath(root);
            }

            // Umbraco loads the plug-ins of its bin folder before it starts them
            AppDomain.CurrentDomain.Load("BulkManager");
            return new UmbracoApplicationBase().Start(int.Parse(ConfigurationManager.AppSettings["umbracoUserId"] ?? "0"));
        }

        /// <summary>
        /// Sends a back-office request (route umbraco/backoffice/{area}/{controller}/{action}) through the Web API pipeline in memory.
        /// </summary>
        public static async Task<HttpResponseMessage> Send(string method, string path, string json)
        {
            var configuration = new HttpConfiguration();
            configuration.Routes.MapHttpRoute("BackOffice", "umbraco/backoffice/{area}/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            configuration.Formatters.Remove(configuration.Formatters.XmlFormatter);
            configuration.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;

            using (var server = new HttpServer(configuration))
            using (var client = new HttpClient(server))
            {
                var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), "http://localhost/umbraco/backoffice/" + path.TrimStart('/'));
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                var response = await client.SendAsync(request);
                if (response.Content != null)
                {
                    await response.Content.LoadIntoBufferAsync();
                }

                return response;
            }
        }

        /// <summary>
        /// Mono's ASP.NET runtime, once touched (HttpRuntime.Cache, MapPath), puts web.config's configuration system in
        /// place of the program's; in a host without web.config that loses App.config's connection strings and settings
        /// (seen in the test runner's AppDomain). The host starts the runtime first and keeps the program's configuration.
        /// </summary>
        private static void KeepConfiguration()
        {
            var field = typeof(ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var configuration = field != null ? field.GetValue(null) : null;
            System.Web.HttpRuntime.Cache.Get(string.Empty);
            if (configuration != null)
            {
                field.SetValue(null, configuration);
            }
        }

        private static string Format(string body)
        {
            try
            {
                return JToken.Parse(body).ToString(Formatting.Indented);
            }
            catch (JsonReaderException)
            {
                return body;
            }
        }

        private static string TakeOption(System.Collections.Generic.List<string> arguments, string name)
        {
            var index = arguments.IndexOf(name);
            if (index < 0 || index + 1 >= arguments.Count)
            {
                return null;
            }

            var value = arguments[index + 1];
            arguments.RemoveRange(index, 2);
            return value;
        }
    }
}
