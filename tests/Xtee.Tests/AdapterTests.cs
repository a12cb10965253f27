/*
 * Tests that drive the adapter's server side entirely in memory. Serve builds a SOAP request with
 * XteeSerializer and splices an extra header element into the serialized text. It then wraps the
 * stream and a Content-Type header, with Configurator's configuration, in HttpContextWrapper and
 * runs AdapterService.Serve over it. Read parses a response text back into a SoapEnvelope.
 * NamingHandler answers allowedMethods and its refusal gives the fault test its input. The last
 * test goes through XteeServiceHttpHandler instead, fed by a SimpleWorkerRequest subclass rather
 * than a live server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Xml;
using Metadata.Xroad.Eu.Headers;
using Metadata.Xroad.Eu.Messages;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Adapter;
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope;
using Xunit;
using HttpContextWrapper = Xtee.Core.Adapter.HttpContextWrapper;
using ListMethodsResponse = Metadata.Xroad.Eu.Messages.ListMethodsResponse;

namespace Xtee.Tests
{
    /// <summary>
    /// The adapter's path in process, without a web server: a request stream through
    /// AdapterService to the handlers of App.config's adapter.configuration section.
    /// </summary>
    public class AdapterTests
    {
        /// <summary>
        /// allowedMethods of the test configuration: answers the service it was asked for, and
        /// refuses the "failing" subsystem.
        /// </summary>
        public class NamingHandler : IXteeServiceHandler<AllowedMethods, AllowedMethodsInputHeader, AllowedMethodsResponse>
        {
            /// <summary>
            /// The service from the header is returned unchanged, so a response shows which
            /// subsystem's entry handled it. The refusal message includes the user id, which the
            /// fault test matches exactly.
            /// </summary>
            public AllowedMethodsResponse ProcessRequest(AllowedMethods input, AllowedMethodsInputHeader header)
            {
                if (header.Service.SubsystemCode == "failing")
                    throw new InvalidOperationException("Refused to " + header.UserId);
                return new AllowedMethodsResponse(new List<XRoadServiceIdentifierType> { header.Service });
            }
        }

        /// <summary>
        /// Serves one request (as the client writes it, with one more header element) and returns
        /// the response's text.
        /// </summary>
        private static string Serve(string subsystem, string operation, object body)
        {
            // Id carries the subsystem name so each echoed header can be told apart in the
            // response text.
            var header = new AllowedMethodsInputHeader
            {
                Client = new XRoadClientIdentifierType((XRoadObjectType)"SUBSYSTEM", "EE", "GOV", "70000001", "client"),
                Service = new XRoadServiceIdentifierType((XRoadObjectType)"SERVICE", "EE", "GOV", "70000002", subsystem, operation, "v1"),
                UserId = "EE38001010000", Id = "id-" + subsystem, ProtocolVersion = "4.0"
            };
            var written = new MemoryStream();
            // The namespace prefix "m" is chosen here so the test can check that the response
            // reuses it.
            new XteeSerializer().Serialize(written, new SoapEnvelope(new XmlQualifiedName("m", "http://metadata.x-road.eu/"), null, operation, header, body));
            // A header element the typed header does not hold.
            var request = new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(written.ToArray())
                .Replace("</SOAP-ENV:Header>", "<xrd:issue>issue-7</xrd:issue></SOAP-ENV:Header>")));
            // Content-Type is the only HTTP header the service receives.
            var headers = new NameValueCollection { { "Content-Type", "text/xml; charset=UTF-8" } };
            using (var wrapper = new HttpContextWrapper(request, headers, Configurator.GetConfig()))
            {
                new AdapterService().Serve(wrapper);
                // The text is taken before the wrapper is disposed at the end of the using block.
                return Encoding.UTF8.GetString(((MemoryStream)wrapper.ResponseStream).ToArray());
            }
        }

        private static SoapEnvelope Read(string response)
        {
            // The response text is parsed with the same serializer that wrote the request, so a
            // fault body comes back as a Fault object.
            return new XteeSerializer().Deserialize<SoapEnvelope>(new MemoryStream(Encoding.UTF8.GetBytes(response)));
        }

        [Fact]
        public void RequestsReachTheirHandlerAndListMethodsListsTheConfiguredServices()
        {
            // One service code in two subsystems: both configured entries are reached.
            foreach (var subsystem in new[] { "one", "two" })
            {
                // The same operation name is sent to two subsystems, and each must reach its own
                // configured entry.
                var text = Serve(subsystem, "allowedMethods", new AllowedMethods());
                var answered = ((AllowedMethodsResponse)Read(text).Body).AllowedMethodsResponse0.Single();
                Assert.Equal(subsystem, answered.SubsystemCode);
                // In the request's namespace prefix, with its header echoed.
                Assert.Contains("<m:allowedMethodsResponse", text);
                // The request's Id appearing in the response shows the header was echoed.
                Assert.Contains(">id-" + subsystem + "<", text);
            }

            // listMethods asked of subsystem "one" still lists every configured entry, in
            // configuration order, including the failing one.
            var listed = ((ListMethodsResponse)Read(Serve("one", "listMethods", new ListMethods())).Body).ListMethodsResponse0;
            Assert.Equal(new[] { "one", "two", "failing" }, listed.Select(s => s.SubsystemCode));
        }

        [Fact]
        public void AHandlerExceptionBecomesAFaultThatEchoesTheRequestHeader()
        {
            var text = Serve("failing", "allowedMethods", new AllowedMethods());
            var response = Read(text);
            var fault = Assert.IsType<Fault>(response.Body);
            Assert.Equal("Refused to EE38001010000", fault.Faultstring);
            // The fault code is the short type name of the exception the handler threw, and the
            // fault string is its message.
            Assert.Equal("InvalidOperationException", fault.Faultcode);
            // The header as it came, all of it.
            Assert.Contains(">id-failing<", text);
            // The spliced element is absent from the typed header, so its presence shows the fault
            // echoes the raw request header.
            Assert.Contains("<xrd:issue>issue-7</xrd:issue>", text);
        }

        /// <summary>
        /// A request of the given method from the given client address, its response written to
        /// Output.
        /// </summary>
        private sealed class WorkerRequest : SimpleWorkerRequest
        {
            private readonly string method;
            private readonly string remoteAddress;
            private readonly byte[] body;
            public readonly StringWriter Output;

            /// <summary>
            /// The base is given virtual path "/", the temp folder as physical path, page "adapter"
            /// and an empty query.
            /// </summary>
            public WorkerRequest(string method, string remoteAddress, byte[] body, StringWriter output)
                : base("/", Path.GetTempPath(), "adapter", "", output)
            {
                this.method = method;
                this.remoteAddress = remoteAddress;
                this.body = body;
                Output = output;
            }

            public override string GetHttpVerbName() { return method; }
            public override string GetRemoteAddress() { return remoteAddress; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override int GetPreloadedEntityBodyLength() { return body.Length; }
            public override string GetKnownRequestHeader(int index)
            {
                // Only Content-Type and Content-Length are answered; every other known header
                // reads as absent.
                if (index == HeaderContentType) return "text/xml; charset=UTF-8";
                if (index == HeaderContentLength) return body.Length.ToString();
                return null;
            }
        }

        [Fact]
        public void TheHttpHandlerAnswersGetWithTheVersionTextAndAnEmptyClientAddressWithAFault()
        {
            var handler = new XteeServiceHttpHandler();
            var get = new WorkerRequest("GET", "127.0.0.1", new byte[0], new StringWriter());
            // The POST comes from an empty client address, which is the case the fault assertion
            // below checks.
            var post = new WorkerRequest("POST", "", Encoding.UTF8.GetBytes("<x/>"), new StringWriter());
            // Both through the asynchronous pair at once: each request ends its own call.
            var getContext = new HttpContext(get);
            var postContext = new HttpContext(post);
            // Both calls are begun before either is ended, so each must finish on its own context.
            var getCall = handler.BeginProcessRequest(getContext, null, null);
            var postCall = handler.BeginProcessRequest(postContext, null, null);
            handler.EndProcessRequest(getCall);
            handler.EndProcessRequest(postCall);
            // Flush pushes the buffered response into each request's StringWriter before it is
            // read.
            getContext.Response.Flush();
            postContext.Response.Flush();

            Assert.Equal(CurrentAdapterVersion.Text, get.Output.ToString());
            var fault = Assert.IsType<Fault>(Read(post.Output.ToString()).Body);
            // The empty client address surfaces as a fault named after ArgumentNullException.
            Assert.Equal("ArgumentNullException", fault.Faultcode);
        }
    }
}
