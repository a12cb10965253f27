/*
 * Checks round trips through XteeSerializer with the generated metadata and identifier types. It
 * covers a listMethods request and its response echoing the request header element for element,
 * and a member identifier. It also covers tolerance of unknown header children, faults written
 * from exceptions and read back as XteeSoapTechnicalFault, a pluggable fault detail serializer,
 * and the XteeGen configuration file. Write returns a serialized stream rewound to the start, and
 * Text reads a stream without moving it. Together they let one stream be both inspected and
 * deserialized. Chain walks inner exceptions so assertions can look anywhere in the chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Metadata.Xroad.Eu.Headers;
using Metadata.Xroad.Eu.Messages;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities;
using Xunit;
using ListMethodsResponse = Metadata.Xroad.Eu.Messages.ListMethodsResponse;

namespace Xtee.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// Target namespace of the listMethods messages; it becomes the envelope's meta prefix.
        /// </summary>
        private const string MetaNs = "http://metadata.x-road.eu/";

        private static MemoryStream Write(object obj)
        {
            var stream = new MemoryStream();
            new XteeSerializer().Serialize(stream, obj);
            stream.Position = 0;
            return stream;
        }

        private static string Text(Stream stream)
        {
            // Rewinds before and after reading, so the caller can deserialize the same stream
            // next.
            stream.Position = 0;
            var text = new StreamReader(stream).ReadToEnd();
            stream.Position = 0;
            return text;
        }

        private static ListMethodsInputHeader RequestHeader()
        {
            // Client is a SUBSYSTEM identifier and Service names listMethods without a
            // ServiceVersion. The echo test compares the response header against these values.
            return new ListMethodsInputHeader
            {
                Client = new XRoadClientIdentifierType((XRoadObjectType)"SUBSYSTEM", "EE", "GOV", "70000001", "client"),
                Service = new XRoadServiceIdentifierType
                {
                    ObjectType = (XRoadObjectType)"SERVICE",
                    XRoadInstance = "EE", MemberClass = "GOV", MemberCode = "70000002", SubsystemCode = "producer",
                    ServiceCode = "listMethods"
                },
                UserId = "EE38001010000",
                Id = "4894e35d-bf0f-44a6-867a-8e51f1daa7e0",
                ProtocolVersion = "4.0"
            };
        }

        private static XRoadServiceIdentifierType Service(string code, string version)
        {
            // The producer identifiers listed in the response; a null version must stay null after
            // the round trip.
            return new XRoadServiceIdentifierType
            {
                ObjectType = (XRoadObjectType)"SERVICE",
                XRoadInstance = "EE", MemberClass = "GOV", MemberCode = "70000002", SubsystemCode = "producer",
                ServiceCode = code, ServiceVersion = version
            };
        }

        [Fact]
        public void ListMethodsRequestAndResponseRoundTripWithTheRequestHeaderEchoed()
        {
            // Binds meta to the metadata namespace and additionally declares the identifiers
            // namespace under the prefix id on the envelope.
            var request = new SoapEnvelope(new XmlQualifiedName("meta", MetaNs),
                new List<XmlQualifiedName> { new XmlQualifiedName("id", "http://x-road.eu/xsd/identifiers") },
                "listMethods", RequestHeader(), new ListMethods());

            // The adapter's side: read the request.
            SoapEnvelope read;
            // Deserializing picks body and header types from the wire. The assertions below show
            // it yields ListMethods with an input header and marks the envelope as a request.
            using (var stream = Write(request))
                read = new XteeSerializer().Deserialize<SoapEnvelope>(stream);

            Assert.IsType<ListMethods>(read.Body);
            Assert.Equal("listMethods", read.OperationName);
            Assert.Equal(MetaNs, read.TargetNamespaceURI);
            Assert.True(read.IsRequestEnvelope);
            var header = Assert.IsType<ListMethodsInputHeader>(read.Header);
            Assert.Equal("SUBSYSTEM", (string)header.Client.ObjectType);
            Assert.Equal("client", header.Client.SubsystemCode);
            Assert.Equal("70000002", header.Service.MemberCode);
            Assert.Equal("listMethods", header.Service.ServiceCode);
            Assert.Equal("EE38001010000", header.UserId);
            Assert.Equal("4894e35d-bf0f-44a6-867a-8e51f1daa7e0", header.Id);
            Assert.Equal("4.0", header.ProtocolVersion);
            // Operation is filled from the service header: serviceCode gives the service code and
            // subsystemCode the subsystem.
            Assert.Equal("listMethods", read.Operation.ServiceCode);
            Assert.Equal("producer", read.Operation.SubSystemCode);
            // HeaderStream keeps the header element exactly as read, so it can be sent back in the
            // response.
            Assert.NotNull(read.HeaderStream);

            // The response as AdapterService makes it: the request header goes back as it came.
            var response = new SoapEnvelope(read.OperationName + "Response", read.Header)
            {
                Body = new ListMethodsResponse(new List<XRoadServiceIdentifierType> { Service("getPerson", "v1"), Service("findPersons", null) }),
                HeaderStream = read.HeaderStream
            };
            string responseXml;
            SoapEnvelope answer;
            // Text rewinds the stream after reading, so Deserialize starts from the first byte of
            // the same response.
            using (var stream = Write(response))
            {
                responseXml = Text(stream);
                answer = new XteeSerializer().Deserialize<SoapEnvelope>(stream);
            }

            Assert.False(answer.IsRequestEnvelope);
            Assert.Equal("listMethodsResponse", answer.OperationName);
            Assert.Equal(MetaNs, answer.TargetNamespaceURI);
            var body = Assert.IsType<ListMethodsResponse>(answer.Body);
            // The second item has no version. It stays null after the round trip while its object
            // type still reads SERVICE.
            Assert.Equal(new[] { "getPerson", "findPersons" }, body.ListMethodsResponse0.Select(s => s.ServiceCode));
            Assert.Equal("v1", body.ListMethodsResponse0[0].ServiceVersion);
            Assert.Null(body.ListMethodsResponse0[1].ServiceVersion);
            Assert.Equal("SERVICE", (string)body.ListMethodsResponse0[1].ObjectType);

            // The header comes back as the output header type, still carrying the request's id,
            // user, client and service.
            var echoed = Assert.IsType<ListMethodsOutputHeader>(answer.Header);
            Assert.Equal(header.Id, echoed.Id);
            Assert.Equal(header.UserId, echoed.UserId);
            Assert.Equal("70000001", echoed.Client.MemberCode);
            Assert.Equal("listMethods", echoed.Service.ServiceCode);
            // The header element of the response is the request's, element for element.
            Assert.Equal(HeaderChildren(read.HeaderStream), HeaderChildren(answer.HeaderStream));
            // The response declares the same meta prefix for the target namespace as the request
            // did.
            Assert.Contains("xmlns:meta=\"" + MetaNs + "\"", responseXml);
        }

        [Fact]
        public void AMemberIdentifierRoundTripsWithoutTheElementsOfOtherKinds()
        {
            // A MEMBER identifier sets only instance, class and code. No serviceCode element is
            // written, and ServerCode reads back as null.
            var member = new XRoadIdentifierType { ObjectType = (XRoadObjectType)"MEMBER", XRoadInstance = "EE", MemberClass = "GOV", MemberCode = "70000001" };
            var stream = Write(member);
            Assert.DoesNotContain("serviceCode", Text(stream));
            var read = new XteeSerializer().Deserialize<XRoadIdentifierType>(stream);
            Assert.Equal("70000001", read.MemberCode);
            Assert.Null(read.ServerCode);
        }

        private static string[] HeaderChildren(Stream header)
        {
            // Lists each child of the header element as namespace, local name and text, so two
            // headers compare by content whatever prefixes they use. The stream is rewound on both
            // sides for later readers.
            var doc = new XmlDocument();
            header.Position = 0;
            doc.Load(header);
            header.Position = 0;
            return doc.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.NamespaceURI + " " + n.LocalName + " " + n.InnerText).ToArray();
        }

        [Fact]
        public void AHeaderChildTheHeaderSerializerDoesNotKnowIsSkipped()
        {
            var request = new SoapEnvelope(new XmlQualifiedName("meta", MetaNs), null, "listMethods", RequestHeader(), new ListMethods());
            // Inserts an issue element before userId. The input header serializer must skip it and
            // still read userId and protocolVersion, which follow it.
            var xml = Text(Write(request)).Replace("<xrd:userId>", "<xrd:issue>12</xrd:issue><xrd:userId>");
            Assert.Contains("<xrd:issue>", xml);
            var read = new XteeSerializer().Deserialize<SoapEnvelope>(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            var header = Assert.IsType<ListMethodsInputHeader>(read.Header);
            Assert.Equal("EE38001010000", header.UserId);
            Assert.Equal("4.0", header.ProtocolVersion);
        }

        [Fact]
        public void AFaultWrittenFromAnExceptionIsReadBackAsTheTechnicalFaultException()
        {
            // The message contains <, > and &, which must be escaped on write and restored exactly
            // on read.
            var message = "Person <38001010000> & co. not found";
            var envelope = new SoapEnvelope { Body = new Fault(new InvalidOperationException(message), new Uri("http://localhost/adapter")) };

            using (var stream = Write(envelope))
            {
                var read = new XteeSerializer().Deserialize<SoapEnvelope>(stream);
                var fault = Assert.IsType<Fault>(read.Body);
                Assert.Equal(message, fault.Faultstring);

                stream.Position = 0;
                // Read as a plain body type, the same fault is raised as XteeSoapTechnicalFault
                // instead of being returned.
                var asBody = Assert.Throws<XteeSoapTechnicalFault>(() => new XteeSerializer().Deserialize<ListMethodsResponse>(stream));
                Assert.Equal(message, asBody.Fault.Faultstring);

                stream.Position = 0;
                using (var reader = XteeXmlReader.Create(stream))
                {
                    reader.MoveToEnvelope();
                    // The reader now stands on Body itself: the fault is found once inside it.
                    var thrown = Assert.Throws<XteeSoapTechnicalFault>(() => reader.MoveToBody());
                    Assert.Equal(message, thrown.Fault.Faultstring);
                    // The faultcode is the exception's type name, faultactor is the URI given to
                    // Fault, and the detail contains the message.
                    Assert.Equal("InvalidOperationException", thrown.Fault.Faultcode);
                    Assert.Equal("http://localhost/adapter", thrown.Fault.Faultactor);
                    Assert.Contains(message, (string)thrown.Fault.Detail);
                }
            }
        }

        [Fact]
        public void TheFaultDetailSerializerOfTheSettingsIsUsed()
        {
            var envelope = new SoapEnvelope { Body = new Fault("Server", "failed", null, "detail text") };
            var detailSerializer = new CountingDetailSerializer();
            using (var stream = Write(envelope))
            using (var reader = XteeXmlReader.Create(stream, new XteeXmlReaderSettings(false, detailSerializer), null))
            {
                reader.MoveToEnvelope();
                var thrown = Assert.Throws<XteeSoapTechnicalFault>(() => reader.MoveToBody());
                // The detail is whatever CountingDetailSerializer.Read returned, and Read ran
                // exactly once.
                Assert.Equal("counted", thrown.Fault.Detail);
                Assert.Equal(1, detailSerializer.Reads);
            }
        }

        /// <summary>
        /// Read must leave the reader past the detail element, hence Skip; its Write does nothing
        /// since only reading is checked.
        /// </summary>
        private class CountingDetailSerializer : IFaultDetailSerializer
        {
            public int Reads;

            public object Read(IXteeXmlReader reader)
            {
                Reads++;
                reader.Skip();
                return "counted";
            }

            public void Write(object faultDetail, IXteeXmlWriter writer)
            {
            }
        }

        /// <summary>
        /// Two items: the first carries an xsi:type attribute and the second none, with
        /// GenerateOperationsNamely set true and false.
        /// </summary>
        private const string ConfigurationFile =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<Configurations xmlns=\"http://XteeGen/XteeGenConfiguraton.xsd\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n" +
            "  <item xsi:type=\"XteeGenConfiguraton\">\n" +
            "    <Name>Persons</Name>\n" +
            "    <WsdlPath>wsdl/persons-v4.wsdl</WsdlPath>\n" +
            "    <ModelOutputFolder>out/model</ModelOutputFolder>\n" +
            "    <ImplOutputFolder>out/impl</ImplOutputFolder>\n" +
            "    <GenerateOperationsNamely>true</GenerateOperationsNamely>\n" +
            "  </item>\n" +
            "  <item>\n" +
            "    <Name>Legacy</Name>\n" +
            "    <WsdlPath>wsdl/legacy.wsdl</WsdlPath>\n" +
            "    <ModelOutputFolder>legacy/model</ModelOutputFolder>\n" +
            "    <ImplOutputFolder>legacy/impl</ImplOutputFolder>\n" +
            "    <GenerateOperationsNamely>false</GenerateOperationsNamely>\n" +
            "  </item>\n" +
            "</Configurations>\n";

        private static Configurations ReadConfiguration(string xml)
        {
            return new XteeSerializer().Deserialize<Configurations>(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void AnXteeGenConfigurationOfTwoItemsIsReadAndRoundTrips()
        {
            var configurations = ReadConfiguration(ConfigurationFile);
            Assert.Equal(2, configurations.Item.Count);
            Assert.Equal("Persons", configurations.Item[0].Name);
            Assert.Equal("wsdl/persons-v4.wsdl", configurations.Item[0].WsdlPath);
            Assert.Equal("out/model", configurations.Item[0].ModelOutputFolder);
            Assert.Equal("out/impl", configurations.Item[0].ImplOutputFolder);
            Assert.True(configurations.Item[0].GenerateOperationsNamely);
            Assert.Equal("Legacy", configurations.Item[1].Name);
            Assert.False(configurations.Item[1].GenerateOperationsNamely);

            // Writing and reading again must keep every field of both items, in order.
            var again = new XteeSerializer().Deserialize<Configurations>(Write(configurations));
            Assert.Equal(configurations.Item.Select(i => i.Name + i.WsdlPath + i.ModelOutputFolder + i.ImplOutputFolder + i.GenerateOperationsNamely),
                again.Item.Select(i => i.Name + i.WsdlPath + i.ModelOutputFolder + i.ImplOutputFolder + i.GenerateOperationsNamely));
        }

        [Fact]
        public void AConfigurationItemLackingAnElementFailsWithThePropertyAssignementExceptionNamingIt()
        {
            // Removes WsdlPath from the second item only.
            var xml = ConfigurationFile.Replace("    <WsdlPath>wsdl/legacy.wsdl</WsdlPath>\n", "");
            var e = Assert.Throws<PropertyAssignementException>(() => ReadConfiguration(xml));
            // The messages along the chain name the path to the property being assigned; one of
            // them must end with >>XteeGenConfiguraton>WsdlPath.
            var named = Chain(e).OfType<PropertyAssignementException>().Select(x => x.Message).ToList();
            Assert.Contains(named, m => m.Contains(">>XteeGenConfiguraton>WsdlPath"));
            // Somewhere in the chain an UnExpectedElementException must appear, since another
            // element arrives where WsdlPath was expected.
            Assert.Contains(Chain(e), x => x is UnExpectedElementException);
        }

        private static IEnumerable<Exception> Chain(Exception e)
        {
            // Yields e first, then each InnerException in turn, and stops at the first null.
            for (; e != null; e = e.InnerException)
                yield return e;
        }
    }
}
