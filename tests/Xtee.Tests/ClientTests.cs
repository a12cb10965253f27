/*
 * Tests of XteeCommand and the generated MetadataAdapter against StandInAdapter. StandInAdapter is
 * an HttpListener on a free loopback port that parses each request with the library's own
 * SoapMessage and XteeSerializer and answers from what it received. RecordingInterceptor notes the
 * order of interceptor callbacks and the stored-message files reported to them.
 * MarkingDetailSerializer marks fault details so a test can tell which detail serializer read
 * them. The tests cover a normal round trip with message storage, a SwaRef attachment echoed back,
 * and three ways a call fails. xUnit creates and disposes a new instance per test, so Dispose
 * clears the stored messages after each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Metadata.Xroad.Eu.Messages;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Attachments;
using Xtee.Core.Client;
using Xtee.Core.Client.Config;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;
using Xtee.Core.Mime;
using Xtee.Core.Mime.Message;
using Xtee.XteeClient.Metadata;
using Xunit;
using ListMethodsResponse = Metadata.Xroad.Eu.Messages.ListMethodsResponse;

namespace Xtee.Tests
{
    /// <summary>
    /// The client against a loopback stand-in of the adapter; its settings come from the
    /// client.configuration section of App.config (storeMessages on, storagePath "messages").
    /// </summary>
    public class ClientTests : IDisposable
    {
        /// <summary>
        /// This folder must match the configured storagePath, because the tests assert on paths
        /// under it and delete it afterwards.
        /// </summary>
        private static readonly string MessageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "messages");

        public void Dispose()
        {
            if (Directory.Exists(MessageRoot))
                Directory.Delete(MessageRoot, true);
        }

        /// <summary>
        /// Answers listMethods with one service made from the request header (client member and
        /// subsystem, user id as the service code) and the request's attachments; any other
        /// operation with a SOAP fault and HTTP 500.
        /// </summary>
        private sealed class StandInAdapter : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly Uri Url;
            public string RequestContentType;

            public StandInAdapter()
            {
                // Binding port 0 lets the system pick a free port. The probe is stopped so the
                // listener can take that port on the same address.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = new Uri("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/adapter/");
                probe.Stop();
                // The prefix includes the /adapter/ path, so a URL on the same port but outside it
                // reaches nothing. The last failure test relies on this.
                listener.Prefixes.Add(Url.ToString());
                listener.Start();
                // A background thread does not keep the test process alive. Once the listener is
                // closed, GetContext throws and the loop ends.
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context;
                        try { context = listener.GetContext(); }
                        catch (Exception) { return; }
                        // Disposing the response sends and closes it even when Answer throws.
                        using (context.Response)
                            Answer(context);
                    }
                }) { IsBackground = true }.Start();
            }

            private void Answer(HttpListenerContext context)
            {
                // Kept for the tests, which tell a plain request (text/xml) from one with
                // attachments (multipart/related).
                RequestContentType = context.Request.ContentType;
                var storage = new Storage(null, false, Path.GetTempPath(), Storage.InMemory);
                // The HTTP headers are written as a header block ahead of the body, so SoapMessage
                // can parse the whole thing as one MIME message. Position is then reset to read
                // from the start.
                var headers = new MessageHeaders();
                headers.Add(context.Request.Headers);
                var raw = new MemoryStream();
                raw.Write(headers.ToByteArray(), 0, headers.ToByteArray().Length);
                context.Request.InputStream.CopyTo(raw);
                raw.Position = 0;
                using (var request = new SoapMessage(raw, storage))
                using (var response = new SoapMessage(storage))
                {
                    var envelope = new XteeSerializer().Deserialize<SoapEnvelope>(request.GetEnvelope(), request);
                    // The answer takes the request's operation name plus "Response", its typed
                    // header and its raw header stream, so unknown header elements are echoed too.
                    var answer = new SoapEnvelope(envelope.OperationName + "Response", envelope.Header) { HeaderStream = envelope.HeaderStream };
                    if (envelope.Body is ListMethods)
                    {
                        var header = (Metadata.Xroad.Eu.Headers.ListMethodsInputHeader)envelope.Header;
                        // Each field comes from the request: the client's parts, the user id as
                        // service code, and "v1". The round-trip test compares all six values
                        // against the configured client and user.
                        answer.Body = new ListMethodsResponse(new List<XRoadServiceIdentifierType>
                        {
                            new XRoadServiceIdentifierType((XRoadObjectType)"SERVICE", header.Client.XRoadInstance, header.Client.MemberClass,
                                header.Client.MemberCode, header.Client.SubsystemCode, header.UserId, "v1")
                        });
                        // Every attachment received is sent back as a base64 SwaRef part, so the
                        // attachment test can compare bytes.
                        foreach (var file in request.Attachments)
                            response.AddAttachment(TransferEncoding.Base64, file, AttachmentType.SwaRef);
                    }
                    else
                    {
                        // Any other operation gets a fault whose string names the operation, sent
                        // with HTTP 500 to exercise the client's error-response path.
                        answer = new SoapEnvelope { Body = new Fault(new InvalidOperationException("No " + envelope.OperationName + " here"), Url) };
                        context.Response.StatusCode = 500;
                    }
                    new XteeSerializer().Serialize(response.GetEnvelope(), answer, response);
                    // The content type is taken from the built message, so it becomes multipart
                    // when attachments were added.
                    context.Response.ContentType = response.Headers["Content-Type"];
                    response.Body.Save(context.Response.OutputStream, false);
                }
            }

            public void Dispose()
            {
                // Closing the listener also ends the accept thread.
                listener.Close();
            }
        }

        private sealed class RecordingInterceptor : ICommandInterceptor
        {
            public readonly List<string> Calls = new List<string>();
            public FileInfo RequestFileBeforeSending;
            public AboutCommand AtEnd;
            public Exception Exception;

            public void Begin(ISoapEnvelope requestEnvelope)
            {
                Calls.Add("Begin " + requestEnvelope.OperationName);
            }

            public void BeforeMakingHttpRequest(ISoapEnvelope requestEnvelope, AboutCommand aboutCommand)
            {
                Calls.Add("BeforeMakingHttpRequest");
                // The request file is captured before the HTTP call, to show it is already stored
                // by then.
                RequestFileBeforeSending = aboutCommand.Files.OfRequest;
            }

            public void End(ISoapEnvelope requestEnvelope, SoapEnvelope responseEnvelope, AboutCommand aboutCommand, Exception exception = null)
            {
                // Records "null" when no response envelope is passed, as happens on failure.
                Calls.Add("End " + (responseEnvelope == null ? "null" : responseEnvelope.OperationName));
                AtEnd = aboutCommand;
                Exception = exception;
            }
        }

        private sealed class MarkingDetailSerializer : IFaultDetailSerializer
        {
            public object Read(IXteeXmlReader reader)
            {
                // The detail node is consumed so the reader stays positioned after it, and a fixed
                // marker string is returned in its place.
                reader.ReadNode();
                return "read by the command's detail serializer";
            }

            public void Write(object faultDetail, IXteeXmlWriter writer)
            {
                throw new NotSupportedException();
            }
        }

        [Fact]
        public void ListMethodsThroughMetadataAdapterCallsInterceptorsAndStoresBothMessagesOnce()
        {
            using (var adapter = new StandInAdapter())
            {
                // Only the proxy URL is set here; the client and user the test checks come from
                // the configuration file.
                var configuration = new Configuration { ProxyURL = adapter.Url };
                var command = new XteeCommand(configuration);
                var interceptor = new RecordingInterceptor();
                command.Add(interceptor);

                var listed = new MetadataAdapter(command).ListMethods().ListMethodsResponse0.Single();

                // The header carried the configured client and user.
                Assert.Equal(new[] { "EE", "GOV", "70000001", "client", "EE38001010000", "v1" },
                    new[] { listed.XRoadInstance, listed.MemberClass, listed.MemberCode, listed.SubsystemCode, listed.ServiceCode, listed.ServiceVersion });
                Assert.StartsWith("text/xml", adapter.RequestContentType);

                Assert.Equal(new[] { "Begin listMethods", "BeforeMakingHttpRequest", "End listMethodsResponse" }, interceptor.Calls);
                Assert.Null(interceptor.Exception);
                var files = interceptor.AtEnd.Files;
                // The request was already stored before sending, and End reports that same file.
                Assert.True(interceptor.RequestFileBeforeSending.Exists);
                Assert.Equal(interceptor.RequestFileBeforeSending.FullName, files.OfRequest.FullName);

                // Under the folders the default client format names: service (MetadataAdapter's has an
                // empty instance, class and member), year, month, day, user.
                var now = DateTime.Now;
                var folder = Path.Combine(MessageRoot, "...listMethods", now.Year.ToString(), now.Month.ToString(), now.Day.ToString(), "38001010000");
                Assert.Equal(folder, files.OfRequest.DirectoryName);
                Assert.Equal(folder, files.OfResponse.DirectoryName);
                Assert.EndsWith(".request.txt", files.OfRequest.Name);
                Assert.EndsWith(".response.txt", files.OfResponse.Name);
                // Exactly two files in the whole tree: each message is stored once.
                Assert.Equal(2, Directory.GetFiles(MessageRoot, "*", SearchOption.AllDirectories).Length);

                // Headers first, then the body.
                var request = File.ReadAllText(files.OfRequest.FullName);
                Assert.StartsWith("Content-Type: text/xml", request);
                // A blank line separates the stored headers from the XML body.
                Assert.Contains("\r\n\r\n<", request);
                Assert.Contains(":listMethods", request);
                Assert.Contains(":listMethodsResponse", File.ReadAllText(files.OfResponse.FullName));
            }
        }

        [Fact]
        public void ASwaRefAttachmentGoesOutAndComesBackIntact()
        {
            using (var adapter = new StandInAdapter())
            {
                var command = new XteeCommand(new Configuration { ProxyURL = adapter.Url });
                var metadata = new MetadataAdapter(command);
                // All 256 byte values, so any text re-encoding of the attachment would show up as
                // a mismatch.
                var bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
                var header = new Metadata.Xroad.Eu.Headers.ListMethodsInputHeader
                {
                    Client = command.Configuration.Client, Service = metadata.Service, UserId = "EE38001010000", Id = "1", ProtocolVersion = "4.0"
                };
                // The operation name is set on the header's service before the envelope is built
                // from it.
                header.Service.ServiceCode = "listMethods";
                var request = new SoapEnvelope(new XmlQualifiedName("meta", "http://metadata.x-road.eu/"), null, "listMethods", header, new ListMethods())
                {
                    Attachments = new[] { MultipartFile.Create(bytes) }
                };

                var response = command.Execute(request);

                // The attachment alone makes the request multipart.
                Assert.StartsWith("multipart/related", adapter.RequestContentType);
                Assert.IsType<ListMethodsResponse>(response.Body);
                Assert.Equal(bytes, response.Attachments.Single().AllBytes());
            }
        }

        [Fact]
        public void FailuresLeaveAsCommandExecutionFailedException()
        {
            using (var adapter = new StandInAdapter())
            {
                // A fault sent with HTTP 500 is read, with the detail serializer set on the command.
                var command = new XteeCommand(new Configuration { ProxyURL = adapter.Url });
                // The detail serializer is set on the command, and the fault test checks it rather
                // than a default one read the detail.
                command.Set(new MarkingDetailSerializer());
                var interceptor = new RecordingInterceptor();
                command.Add(interceptor);

                var failed = Assert.Throws<CommandExecutionFailedException>(() => new MetadataAdapter(command).AllowedMethods());
                // A fault sent with HTTP 500 arrives two exceptions deep inside the command's
                // exception.
                var fault = Assert.IsType<XteeSoapTechnicalFault>(failed.InnerException.InnerException);
                Assert.Equal("No allowedMethods here", fault.Fault.Faultstring);
                Assert.Equal("read by the command's detail serializer", fault.Fault.Detail);
                Assert.Equal(new[] { "Begin allowedMethods", "BeforeMakingHttpRequest", "End null" }, interceptor.Calls);
                // The interceptor gets the inner exception, not the
                // CommandExecutionFailedException that wraps it.
                Assert.Same(failed.InnerException, interceptor.Exception);
                // Even a failed call stores the response, and the exception message names the
                // stored file.
                Assert.Contains("Responsemessage saved to : " + interceptor.AtEnd.Files.OfResponse.FullName, failed.Message);

                // Without HandleResponseOnHttpWebException the error response is not read.
                command.Configuration.HandleResponseOnHttpWebException = false;
                failed = Assert.Throws<CommandExecutionFailedException>(() => new MetadataAdapter(command).AllowedMethods());
                Assert.Equal("Response returned a Http WebException!", failed.InnerException.InnerException.Message);

                // Nothing listening: the transport error is wrapped too, the stored request named.
                command.Configuration.ProxyURL = new Uri("http://127.0.0.1:" + adapter.Url.Port + "/");
                adapter.Dispose();
                failed = Assert.Throws<CommandExecutionFailedException>(() => new MetadataAdapter(command).ListMethods());
                // A transport failure sits one level deep, unlike the fault above. The message
                // names the request file, since no response was stored.
                Assert.IsType<WebException>(failed.InnerException);
                Assert.Contains(".request.txt", failed.Message);
            }
        }
    }
}
