/*
 * A small web host that takes HTTP requests on the loopback address and runs each one through an
 * ASP.NET application created in its own application domain over a site folder. Main reads each
 * request fully into memory (method, path, query, headers, body, client address) and passes it
 * across the domain boundary to Application.Process. It then copies the returned Response (status,
 * headers, body) onto the listener's reply. Inside the application domain, Process wraps the
 * request in a WorkerRequest, hands it to HttpRuntime, and blocks until the runtime signals end of
 * request. It then returns what the WorkerRequest collected. Requests are served one at a time on
 * the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace Xtee.Examples.Host
{
    /// <summary>
    /// The example's ASP.NET host: an HttpListener on 127.0.0.1 that hands each request to an ASP.NET
    /// application made of a folder holding web.config and bin/ (this assembly must be in that bin/).
    /// Usage: Xtee.Examples.Host.exe &lt;port&gt; &lt;site folder&gt;
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are required. A missing one throws IndexOutOfRangeException, and a
            // non-numeric port throws FormatException, before anything listens.
            var port = int.Parse(args[0]);
            // A relative folder is resolved against the current directory, because the application
            // host needs an absolute physical path.
            var site = Path.GetFullPath(args[1]);
            // This creates a new application domain rooted at the site folder and an Application
            // instance inside it. Because Application derives from MarshalByRefObject, a proxy
            // comes back, and the type must be loadable from the site's bin folder.
            var application = (Application) ApplicationHost.CreateApplicationHost(typeof(Application), "/", site);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + site + " on http://127.0.0.1:" + port + "/");
            // GetContext blocks until a request arrives, and the next one is not accepted until
            // this one is answered.
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    // The body is buffered whole because it crosses the domain boundary as a byte
                    // array.
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    // A header sent more than once arrives as one comma-joined value. The
                    // dictionary compares keys case-sensitively, so WorkerRequest finds "Host" or
                    // a known header only in the casing the client used.
                    var headers = context.Request.Headers.AllKeys.ToDictionary(k => k, k => context.Request.Headers[k]);
                    var remote = context.Request.RemoteEndPoint == null ? "127.0.0.1" : context.Request.RemoteEndPoint.Address.ToString();
                    // The leading slash and question mark are stripped, so a request for
                    // /adapter?x=1 arrives as page "adapter" and query "x=1".
                    var response = application.Process(context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimStart('/'),
                                                       context.Request.Url.Query.TrimStart('?'), headers, body.ToArray(), remote);
                    context.Response.StatusCode = response.Status;
                    foreach (var header in response.Headers)
                    {
                        // Content-Length is skipped and the listener frames the written body
                        // itself. Content-Type goes through the dedicated property; every other
                        // header is copied as sent.
                        if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) context.Response.ContentType = header.Value;
                        else context.Response.AddHeader(header.Key, header.Value);
                    }
                    context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    // A failure ends this request only (the client may be gone): log it and go on listening.
                    Console.Error.WriteLine(e);
                    // Setting the status can itself fail once the reply has started, in which case
                    // the connection is aborted instead.
                    try { context.Response.StatusCode = 500; context.Response.Close(); }
                    catch (Exception) { context.Response.Abort(); }
                }
            }
        }
    }

    /// <summary>
    /// What the application sends back for one request.
    /// </summary>
    [Serializable]
    public class Response
    {
        /// <summary>
        /// The status stays 200 unless the runtime calls SendStatus.
        /// </summary>
        public int Status = 200;
        /// <summary>
        /// A list rather than a dictionary keeps the order and any repeated header names.
        /// </summary>
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body;
    }

    /// <summary>
    /// Lives in the ASP.NET application's domain and runs requests through HttpRuntime.
    /// </summary>
    public class Application : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the object an unlimited lease, so the proxy held by Main keeps
        /// working however long the host sits idle between requests.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Response Process(string method, string page, string query, Dictionary<string, string> headers, byte[] body, string remoteAddress)
        {
            var output = new MemoryStream();
            var response = new Response();
            // The response body is collected in the request's own Output stream, which is what
            // gets returned.
            var request = new WorkerRequest(page, query, new StreamWriter(output), method, headers, body, remoteAddress, response);
            HttpRuntime.ProcessRequest(request);
            // ProcessRequest can return before an asynchronous handler finishes, so this waits for
            // EndOfRequest. There is no timeout: a request that never ends holds up the host's
            // only loop.
            request.Done.WaitOne();
            response.Body = request.Output.ToArray();
            return response;
        }
    }

    /// <summary>
    /// Passes the HTTP method, the request headers, the body and the client address to ASP.NET, and
    /// collects the status, headers and body it sends back.
    /// </summary>
    public class WorkerRequest : SimpleWorkerRequest
    {
        private readonly string method;
        private readonly Dictionary<string, string> headers;
        private readonly byte[] body;
        private readonly string remoteAddress;
        private readonly Response response;
        /// <summary>
        /// Written by SendResponseFromMemory and SendResponseFromFile, then read by Process once
        /// Done is set.
        /// </summary>
        public readonly MemoryStream Output = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        public WorkerRequest(string page, string query, TextWriter output, string method, Dictionary<string, string> headers, byte[] body, string remoteAddress, Response response)
            : base(page, query, output)
        {
            this.method = method;
            this.headers = headers;
            this.body = body;
            this.remoteAddress = remoteAddress;
            this.response = response;
        }

        public override string GetHttpVerbName() { return method; }
        public override string GetRemoteAddress() { return remoteAddress; }
        public override int GetLocalPort() { string host; return headers.TryGetValue("Host", out host) && host.Contains(":") ? int.Parse(host.Substring(host.LastIndexOf(':') + 1)) : 80; }
        public override string GetKnownRequestHeader(int index)
        {
            string value;
            // The runtime asks by index; the index is turned into the standard header name and
            // looked up with the same case-sensitive match as the dictionary.
            return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }
        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }
        public override string[][] GetUnknownRequestHeaders()
        {
            // Only headers with no known-header index are returned here, so none is reported
            // twice.
            return headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0).Select(h => new[] { h.Key, h.Value }).ToArray();
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        /// <summary>
        /// The whole body is handed over as preloaded, so ReadEntityBody has nothing more to give
        /// and returns 0.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        /// <summary>
        /// Only the code is kept; the status description is dropped.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { response.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value)
        {
            response.Headers.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value));
        }
        public override void SendUnknownResponseHeader(string name, string value)
        {
            response.Headers.Add(new KeyValuePair<string, string>(name, value));
        }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            var data = File.ReadAllBytes(filename);
            // A negative length means up to the end of the file. For example, a 1000-byte file
            // with offset 200 and length -1 writes 800 bytes.
            Output.Write(data, (int) offset, length < 0 ? data.Length - (int) offset : (int) length);
        }
        /// <summary>
        /// This releases the wait in Process.
        /// </summary>
        public override void EndOfRequest() { Done.Set(); }
    }
}
