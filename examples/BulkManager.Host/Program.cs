using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Controllers;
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
        private const string Usage = "usage: BulkManager.Host.exe [-data DIR] [-root DIR] [-out FILE] GET|POST <area/controller/action?query> [@file.json | json | -file PATH [-form name=value]...] [-then \"GET|POST <path with {0}>\"]";

        public static int Main(string[] args)
        {
            var arguments = args.ToList();
            var dataDirectory = TakeOption(arguments, "-data") ?? Directory.GetCurrentDirectory();
            var root = TakeOption(arguments, "-root");
            var file = TakeOption(arguments, "-file");
            var output = TakeOption(arguments, "-out");
            var then = TakeOption(arguments, "-then");
            var form = new System.Collections.Generic.List<string>();
            for (var field = TakeOption(arguments, "-form"); field != null; field = TakeOption(arguments, "-form"))
            {
                form.Add(field);
            }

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

            var content = file != null ? Multipart(file, form) : body != null ? Json(body) : null;
            using (var stream = output != null ? File.Create(output) : null)
            {
                var answer = Print(Send(arguments[0], arguments[1], content, stream).Result, stream);
                if (answer != null && then != null)
                {
                    // a second request in the same run (same cache), e.g. an export's download by the id that the first answered
                    var request = then.Split(new[] { ' ' }, 2);
                    answer = Print(Send(request[0], request[1].Replace("{0}", Uri.EscapeDataString(answer)), null, stream).Result, stream);
                }

                return answer != null ? 0 : 1;
            }
        }

        /// <summary>
        /// Prints the status and the JSON body, and the size, type and name of what the action wrote to the Response (saved in output);
        /// returns the body, or null for a failure.
        /// </summary>
        private static string Print(HttpResponseMessage response, Stream output)
        {
            using (response)
            {
                Console.WriteLine("HTTP {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                var written = ((HttpContext)response.RequestMessage.Properties[typeof(HttpContext).FullName]).Response;
                if (output != null && output.Length > 0)
                {
                    Console.WriteLine("Response: {0}, Content-Type: {1}, Content-Disposition: {2}", output.Length, written.ContentType, written.Headers["Content-Disposition"]);
                }

                var body = response.Content != null ? response.Content.ReadAsStringAsync().Result : string.Empty;
                Console.WriteLine(Format(body));
                return response.IsSuccessStatusCode ? body : null;
            }
        }

        /// <summary>
        /// Starts Umbraco on the SQLite database in the data folder, with the site's root (~/) in root (default: the host's folder), and signs in the back-office user.
        /// </summary>
        public static ApplicationContext Boot(string dataDirectory, string root = null)
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetFullPath(dataDirectory) + Path.DirectorySeparatorChar);
            KeepConfiguration();
            root = Path.GetFullPath(root ?? AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Umbraco.Core.IO.IOHelper.Root = root;

            // ASP.NET's path data of the site (HttpRuntime.AppDomainAppPath, the ~/ of Server.MapPath and VirtualPathUtility)
            AppDomain.CurrentDomain.SetData(".appPath", root);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");

            // Umbraco loads the plug-ins of its bin folder before it starts them
            AppDomain.CurrentDomain.Load("BulkManager");

            // Umbraco starts in ASP.NET's application start, with an HttpContext of the site (Server.MapPath on its root)
            var previous = HttpContext.Current;
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(string.Empty, string.Empty, TextWriter.Null));
            try
            {
                return new UmbracoApplicationBase().Start(int.Parse(ConfigurationManager.AppSettings["umbracoUserId"] ?? "0"));
            }
            finally
            {
                HttpContext.Current = previous;
            }
        }

        /// <summary>
        /// Sends a back-office request with a JSON body (or none).
        /// </summary>
        public static Task<HttpResponseMessage> Send(string method, string path, string json)
        {
            return Send(method, path, json != null ? Json(json) : null);
        }

        /// <summary>
        /// Sends a back-office request (route umbraco/backoffice/{area}/{controller}/{action}) through the Web API pipeline in memory.
        /// Its action runs with an HttpContext of the same request (Request.Form/Files, Server.MapPath on the site's root);
        /// what the action flushes from HttpContext.Current.Response goes to output.
        /// </summary>
        public static async Task<HttpResponseMessage> Send(string method, string path, HttpContent content, Stream output = null)
        {
            var configuration = new HttpConfiguration();
            configuration.Routes.MapHttpRoute("BackOffice", "umbraco/backoffice/{area}/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            configuration.Formatters.Remove(configuration.Formatters.XmlFormatter);
            configuration.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            configuration.Services.Replace(typeof(IHttpActionInvoker), new ContextActionInvoker());

            using (var server = new HttpServer(configuration))
            using (var client = new HttpClient(server))
            {
                var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), "http://localhost/umbraco/backoffice/" + path.TrimStart('/'));
                request.Content = content;
                var body = content != null ? await content.ReadAsByteArrayAsync() : new byte[0];
                // as in ASP.NET, the request has its application instance (CompleteRequest)
                request.Properties[typeof(HttpContext).FullName] = new HttpContext(new HostWorkerRequest(request, body, output ?? Stream.Null)) { ApplicationInstance = new HttpApplication() };

                var response = await client.SendAsync(request);
                if (response.Content != null)
                {
                    await response.Content.LoadIntoBufferAsync();
                }

                return response;
            }
        }

        /// <summary>A JSON body.</summary>
        public static HttpContent Json(string json)
        {
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        /// <summary>A multipart form body with one file and the form's fields (name=value).</summary>
        public static HttpContent Multipart(string file, System.Collections.Generic.IEnumerable<string> form)
        {
            var content = new MultipartFormDataContent();
            foreach (var field in form)
            {
                var parts = field.Split(new[] { '=' }, 2);
                content.Add(new StringContent(parts.Length > 1 ? parts[1] : string.Empty), parts[0]);
            }

            content.Add(new ByteArrayContent(File.ReadAllBytes(file)), "file", Path.GetFileName(file));
            return content;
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

        /// <summary>
        /// Runs each action with its request's HttpContext as HttpContext.Current. HttpContext.Current does not follow
        /// async continuations (Mono keeps it in the thread's call context), so it is set on the thread that runs the action,
        /// for as long as the action runs there.
        /// </summary>
        private class ContextActionInvoker : ApiControllerActionInvoker
        {
            public override Task<HttpResponseMessage> InvokeActionAsync(HttpActionContext actionContext, CancellationToken cancellationToken)
            {
                var previous = HttpContext.Current;
                HttpContext.Current = (HttpContext)actionContext.Request.Properties[typeof(HttpContext).FullName];
                try
                {
                    return base.InvokeActionAsync(actionContext, cancellationToken);
                }
                finally
                {
                    HttpContext.Current = previous;
                }
            }
        }

        /// <summary>
        /// ASP.NET's view of an in-memory request: method, URL, content type and body of the HttpRequestMessage, paths mapped
        /// under the site's root (.appPath). The response that the action flushes goes to output; Response.End() only ends
        /// the request (no ThreadAbort outside ASP.NET's own request processing).
        /// </summary>
        private class HostWorkerRequest : SimpleWorkerRequest
        {
            private readonly HttpRequestMessage request;
            private readonly byte[] body;
            private readonly Stream output;

            public HostWorkerRequest(HttpRequestMessage request, byte[] body, Stream output)
                : base(request.RequestUri.AbsolutePath.TrimStart('/'), request.RequestUri.Query.TrimStart('?'), TextWriter.Null)
            {
                this.request = request;
                this.body = body;
                this.output = output;
            }

            public override string GetHttpVerbName()
            {
                return request.Method.Method;
            }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderContentType && request.Content != null && request.Content.Headers.ContentType != null)
                {
                    return request.Content.Headers.ContentType.ToString();
                }

                return index == HeaderContentLength ? body.Length.ToString() : null;
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return body;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return true;
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                output.Write(data, 0, length);
            }
        }
    }
}
