/*
 * Checks the request gateway end to end. A gateway.configuration section of redirect routes is
 * loaded from a temporary config file, and RedirectAddressResolver picks a destination by
 * operation and client host. HttpContextWrapper reads the operation from the service header of a
 * SOAP request, and RequestRedirector posts the request to the chosen destination and copies the
 * answer back. Load, Route, Op and Request build these inputs, while GatewayRequest pushes a
 * hand-made POST through a real HttpContext. The forwarding test serves as the destination itself,
 * with a one-shot HttpListener on a background thread.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xtee.Core;
using Xtee.Core.Adapter;
using Xtee.Core.Adapter.Gateway;
using Xtee.Core.Adapter.Gateway.Config;
using Xtee.Core.Adapter.Service.Config;
using Xunit;
using HttpContextWrapper = Xtee.Core.Adapter.HttpContextWrapper;

namespace Xtee.Tests
{
    /// <summary>
    /// The gateway: routes of a gateway.configuration section, the request's operation, forwarding.
    /// </summary>
    public class GatewayTests
    {
        /// <summary>
        /// Writes a full config file that declares the section, loads it through Configurator, and
        /// deletes the file whether loading succeeds or not. routes is the raw inner XML of the
        /// redirect element; an empty string gives a section with no routes.
        /// </summary>
        private static GatewayConfigurationSection Load(string routes)
        {
            var path = Path.Combine(Path.GetTempPath(), "gateway-" + Guid.NewGuid() + ".config");
            File.WriteAllText(path, "<configuration><configSections><section name=\"gateway.configuration\" " +
                "type=\"Xtee.Core.Adapter.Gateway.Config.GatewayConfigurationSection, Xtee.Core\" /></configSections>" +
                "<gateway.configuration><redirect>" + routes + "</redirect></gateway.configuration></configuration>");
            try { return (GatewayConfigurationSection)Configurator.LoadConfiguration(path); }
            finally { File.Delete(path); }
        }

        private static string Route(string producer, string name, string version, string host, string url)
        {
            // Values are inserted unescaped. An empty producer, name, version or host attribute
            // acts as a wildcard in the resolver test below.
            return string.Format("<add producer=\"{0}\" name=\"{1}\" version=\"{2}\" host=\"{3}\" destinationUrl=\"{4}\" />", producer, name, version, host, url);
        }

        private static IXteeOperationInfo Op(string producer, string name, string version)
        {
            // Instance, member class and member code are fixed. Only producer, name and version
            // vary, since those are what the routes match on.
            return new XteeOperationConfigElement("EE", "GOV", "70000001", producer, name, version) { ObjectType = "SERVICE" };
        }

        private static string Request(string subsystem, string service)
        {
            // The service header's subsystemCode becomes the producer and serviceCode the
            // operation name, with version always v1. The body element is named after the service.
            return "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xrd=\"http://x-road.eu/xsd/xroad.xsd\" xmlns:id=\"http://x-road.eu/xsd/identifiers\" xmlns:p=\"urn:persons\">" +
                   "<SOAP-ENV:Header><xrd:client id:objectType=\"SUBSYSTEM\"><id:xRoadInstance>EE</id:xRoadInstance><id:memberClass>GOV</id:memberClass><id:memberCode>1</id:memberCode><id:subsystemCode>client</id:subsystemCode></xrd:client>" +
                   "<xrd:service id:objectType=\"SERVICE\"><id:xRoadInstance>EE</id:xRoadInstance><id:memberClass>GOV</id:memberClass><id:memberCode>70000001</id:memberCode><id:subsystemCode>" + subsystem + "</id:subsystemCode><id:serviceCode>" + service + "</id:serviceCode><id:serviceVersion>v1</id:serviceVersion></xrd:service>" +
                   "<xrd:issue>x</xrd:issue><xrd:userId>EE38001010000</xrd:userId><xrd:id>1</xrd:id><xrd:protocolVersion>4.0</xrd:protocolVersion></SOAP-ENV:Header>" +
                   "<SOAP-ENV:Body><p:" + service + "><p:code>1</p:code></p:" + service + "></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        [Fact]
        public void RoutesAreChosenExactThenByProducerAndHostSpecificFirstAndNeverBackToTheGateway()
        {
            // The gateway's own address is passed to the resolver so that a route pointing back to
            // it can be detected.
            var gateway = new Uri("http://127.0.0.1:8100/gateway/");
            var config = Load(Route("persons", "getPerson", "v1", "", "http://127.0.0.1:8101/exact/") +
                              Route("persons", "", "", "", "http://127.0.0.1:8101/producer/") +
                              Route("persons", "getPerson", "v1", "10.1.2.3", "http://127.0.0.1:8101/host/") +
                              Route("loop", "getPerson", "v1", "", gateway.ToString()));
            var resolver = new RedirectAddressResolver(config.Redirections);

            // For the loopback client, the exact producer, name and version route wins over the
            // producer-only route that would also match.
            Assert.Equal("http://127.0.0.1:8101/exact/", resolver.ResolveAddress(Op("persons", "getPerson", "v1"), "127.0.0.1", gateway));
            // No route names findPerson v2, so the route with only the producer set applies.
            Assert.Equal("http://127.0.0.1:8101/producer/", resolver.ResolveAddress(Op("persons", "findPerson", "v2"), "127.0.0.1", gateway));
            // From the host named in the third route, the host-specific route is preferred even
            // over the exact one.
            Assert.Equal("http://127.0.0.1:8101/host/", resolver.ResolveAddress(Op("persons", "getPerson", "v1"), "10.1.2.3", gateway));
            // A producer with no route gives null rather than an exception.
            Assert.Null(resolver.ResolveAddress(Op("other", "getPerson", "v1"), "127.0.0.1", gateway));
            // A route whose destination is the gateway's own address throws rather than forwarding
            // in a loop.
            Assert.Throws<InvalidOperationException>(() => resolver.ResolveAddress(Op("loop", "getPerson", "v1"), "127.0.0.1", gateway));
        }

        [Fact]
        public void ARedirectIdParsesBackToTheSameRoute()
        {
            // The name is empty and the destination contains ? and =, characters the Id encoding
            // must keep apart from its separators. Parsing the Id must restore all five fields
            // unchanged.
            var route = new XteeRedirectConfigElement("persons", "", "v1", "10.1.2.3", "http://127.0.0.1:8101/a?b=c");
            var parsed = XteeRedirectConfigElement.Parse(route.Id);
            Assert.Equal(route.Id, parsed.Id);
            Assert.Equal(new[] { "persons", "", "v1", "10.1.2.3", "http://127.0.0.1:8101/a?b=c" },
                         new[] { parsed.Producer, parsed.Name, parsed.Version, parsed.Host, parsed.DestinationUrl });
        }

        [Fact]
        public void AnXRoad40RequestGivesItsOperationAndStaysReadable()
        {
            var body = Encoding.UTF8.GetBytes(Request("persons", "getPerson"));
            var headers = new NameValueCollection { { "Content-Type", "text/xml; charset=utf-8" } };
            // This constructor takes the request as a plain stream plus headers, with no
            // HttpContext involved.
            using (var wrapper = new HttpContextWrapper(new MemoryStream(body), headers, Load("")))
            {
                // Loading the empty envelope parses the header, which is enough to fill
                // OperationInfo.
                var envelope = wrapper.LoadEmptyEnvelope();
                Assert.Equal("70000001", envelope.Header.Service.MemberCode);
                Assert.Equal(new[] { "persons", "getPerson", "v1" },
                             new[] { wrapper.OperationInfo.Producer, wrapper.OperationInfo.Name, wrapper.OperationInfo.Version });
                // Asking for one byte more than the length proves the stream was rewound after
                // header parsing and holds exactly the original bytes, nothing more.
                Assert.Equal(body, new BinaryReader(wrapper.RequestStream).ReadBytes(body.Length + 1));
            }
        }

        /// <summary>
        /// A POST to http://127.0.0.1:8109/gateway/ from 127.0.0.1, as the host hands it to ASP.NET (another
        /// URL than the routes test: RedirectAddressResolver caches resolved routes by client, operation and URL).
        /// </summary>
        private sealed class GatewayRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// The raw request bytes handed to ASP.NET as the preloaded entity body.
            /// </summary>
            private readonly byte[] body;

            /// <summary>
            /// Application root is /, the physical path is the temp folder, and the page is
            /// gateway/ with an empty query. Response output is discarded into TextWriter.Null.
            /// </summary>
            public GatewayRequest(byte[] body) : base("/", Path.GetTempPath(), "gateway/", "", TextWriter.Null)
            {
                this.body = body;
            }

            public override string GetHttpVerbName() { return "POST"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override string GetServerName() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 8109; }
            /// <summary>
            /// Together with IsEntireEntityBodyIsPreloaded returning true, ASP.NET takes the whole
            /// body from here and never reads for more.
            /// </summary>
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                // Only content type and content length get special answers; every other known
                // header falls back to SimpleWorkerRequest.
                if (index == HeaderContentType) return "text/xml; charset=utf-8";
                if (index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }

        [Fact]
        public void ARequestIsForwardedAndTheAnswerCopiedBackOrFailsWithoutARoute()
        {
            // Binding to port 0 lets the system choose a free port. The probe is stopped straight
            // away so HttpListener can register that port in its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var destination = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/adapter/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(destination);
            listener.Start();
            string received = null;
            // Serves exactly one request: it records the body as text and answers with a fixed XML
            // snippet before closing the response.
            var thread = new Thread(() =>
            {
                var context = listener.GetContext();
                received = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.ContentType = "text/xml";
                var answer = Encoding.UTF8.GetBytes("<answer>from the destination</answer>");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            });
            thread.Start();
            try
            {
                // A single producer-only route sends every persons operation to the listener.
                var redirector = new RequestRedirector(Load(Route("persons", "", "", "", destination)));
                var request = Request("persons", "getPerson");
                using (var wrapper = new HttpContextWrapper(new HttpContext(new GatewayRequest(Encoding.UTF8.GetBytes(request))), Load("")))
                {
                    wrapper.LoadEmptyEnvelope();
                    redirector.Redirect(wrapper);
                    // The destination must see the request text unchanged. The wrapper must record
                    // the chosen destination and hold the answer in a MemoryStream response.
                    Assert.Equal(request, received);
                    Assert.Equal(destination, wrapper.Destination);
                    Assert.Equal("<answer>from the destination</answer>", Encoding.UTF8.GetString(((MemoryStream)wrapper.ResponseStream).ToArray()));
                }
                // Producer taxes has no route. The listener has already served its one request, so
                // this case must fail before any connection is made.
                using (var wrapper = new HttpContextWrapper(new HttpContext(new GatewayRequest(Encoding.UTF8.GetBytes(Request("taxes", "getTax")))), Load("")))
                {
                    wrapper.LoadEmptyEnvelope();
                    // Redirect raises XteeException with a no-redirect message instead of
                    // returning silently.
                    var e = Assert.Throws<XteeException>(() => redirector.Redirect(wrapper));
                    Assert.Contains("No redirect configured", e.Message);
                }
            }
            finally
            {
                // The join is bounded so a listener thread still waiting cannot hang the run;
                // closing the listener afterwards ends any pending GetContext.
                thread.Join(5000);
                listener.Close();
            }
        }
    }
}
