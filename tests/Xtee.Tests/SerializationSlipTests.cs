/*
 * Checks edge cases of the Xtee XML stack. These include parsing a fault inside keha, the fault
 * check in MoveToKeha, StreamCopy argument checks, and the old listMethods response with a
 * SOAP-encoded array and the old header. It also covers dropping characters XML forbids, honouring
 * the declared encoding, prefix binding for xsi, type and arrayType attributes, reading
 * EmptySoapEnvelope, and failure on an unknown root element. Stream turns a string into UTF-8
 * bytes for the serializer and reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Xtee.Core;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;
using Xtee.Core.IO;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities;
using Xunit;

namespace Xtee.Tests
{
    public class SerializationSlipTests
    {
        private static MemoryStream Stream(string xml)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        [Fact]
        public void ParseFaultReadsFaultdetailAndStepsOverAnUnknownSibling()
        {
            // extra is an unknown element with its own child, placed between faultcode and
            // faultdetail. The parser must skip the whole subtree and go on reading the siblings
            // after it.
            var xml = "<keha><faultcode>101</faultcode><extra><x>1</x></extra><faultdetail>why</faultdetail><faultstring>Not found</faultstring></keha>";
            using (var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                // ReadNonTechnicalError starts on keha's first child, so the reader is moved past
                // the keha start tag first.
                reader.ReadStartElement("keha");
                var fault = NonTechnicalFault.ReadNonTechnicalError(reader);
                Assert.True(fault.HasFault);
                Assert.Equal("101", fault.Code);
                Assert.Equal("why", fault.Detail);
                Assert.Equal("Not found", fault.FaultString);
            }
        }

        [Fact]
        public void MoveToKehaLooksForTheFaultAmongKehasChildren()
        {
            var xml = "<op><keha><faultcode>101</faultcode><faultstring>Isikut ei leitud</faultstring></keha></op>";
            using (var reader = XteeXmlReader.Create(Stream(xml)))
            {
                // With default settings, MoveToKeha throws once keha holds faultcode and
                // faultstring, and the exception carries the fault string it read.
                var thrown = Assert.Throws<XteeSoapNonTechnicalFault>(() => reader.MoveToKeha());
                Assert.Equal("Isikut ei leitud", thrown.Fault.FaultString);
            }
            // With XteeXmlReaderSettings(true), the same input makes MoveToKeha return true
            // instead of throwing.
            using (var reader = XteeXmlReader.Create(Stream(xml), new XteeXmlReaderSettings(true), null))
            {
                Assert.True(reader.MoveToKeha());
            }
        }

        [Fact]
        public void StreamCopyRejectsBadArguments()
        {
            var output = new MemoryStream();
            // A null source throws ArgumentNullException, and asking for 10 bytes from a 3-byte
            // stream throws ArgumentException.
            Assert.Throws<ArgumentNullException>(() => StreamCopy.Copy(null, 0, output, 1));
            Assert.Throws<ArgumentException>(() => StreamCopy.Copy(new MemoryStream(new byte[3]), 0, output, 10));
            // The return value is the number of bytes copied, and they land in output in order.
            Assert.Equal(3, StreamCopy.Copy(new MemoryStream(new byte[] { 1, 2, 3 }), 0, output, 3));
            Assert.Equal(new byte[] { 1, 2, 3 }, output.ToArray());
        }

        [Fact]
        public void OldListMethodsResponseCountsOnlyTheItemsWrittenAndRoundTripsWithAnOldHeader()
        {
            // An envelope in the old xtee namespace with a StandardHeader whose fields keep their
            // own names: Asutus, Andmekogu, Isikukood, Id and Nimi.
            var envelope = new SoapEnvelope(new XmlQualifiedName("xtee", "http://x-tee.riik.ee/xsd/xtee.xsd"), null, "listMethodsResponse",
                new StandardHeader { Asutus = "70000001", Andmekogu = "demo", Isikukood = "EE38001010000", Id = "1", Nimi = "demo.listMethods.v1" },
                new ListMethodsResponse(new List<string> { "demo.getPerson.v1", null, "demo.findPersons.v1" }));
            var stream = new MemoryStream();
            new XteeSerializer().Serialize(stream, envelope);
            var xml = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("SOAP-ENC:arrayType=\"xsd:string[2]\"", xml);

            stream.Position = 0;
            // Reading back gives only the two names. GetUserId and GetServiceName read the
            // matching old header fields.
            var read = new XteeSerializer().Deserialize<SoapEnvelope>(stream);
            Assert.Equal(new[] { "demo.getPerson.v1", "demo.findPersons.v1" }, Assert.IsType<ListMethodsResponse>(read.Body).Keha);
            var header = Assert.IsType<StandardHeader>(read.Header);
            Assert.Equal("demo", header.Andmekogu);
            Assert.Equal("EE38001010000", read.Header.GetUserId());
            Assert.Equal("demo.listMethods.v1", read.Header.GetServiceName());
        }

        [Fact]
        public void CharactersInvalidInXmlAreDroppedWhenReading()
        {
            var xml = "\uFEFF<Configurations xmlns=\"http://XteeGen/XteeGenConfiguraton.xsd\"><item><Name>Per\u0001so\u000Bns</Name>" +
                      "<WsdlPath>a.wsdl</WsdlPath><ModelOutputFolder>m</ModelOutputFolder><ImplOutputFolder>i</ImplOutputFolder>" +
                      "<GenerateOperationsNamely>1</GenerateOperationsNamely></item></Configurations>";
            var read = new XteeSerializer().Deserialize<Configurations>(new MemoryStream(new UTF8Encoding(false).GetBytes(xml)));
            Assert.Equal("Persons", read.Item[0].Name);
            Assert.True(read.Item[0].GenerateOperationsNamely);
        }

        [Fact]
        public void TheEncodingOfTheXmlDeclarationIsHonoured()
        {
            var xml = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><Configurations xmlns=\"http://XteeGen/XteeGenConfiguraton.xsd\"><item><Name>Õun</Name>" +
                      "<WsdlPath>a.wsdl</WsdlPath><ModelOutputFolder>m</ModelOutputFolder><ImplOutputFolder>i</ImplOutputFolder>" +
                      "<GenerateOperationsNamely>false</GenerateOperationsNamely></item></Configurations>";
            // The bytes are ISO-8859-1, where Õ is a single byte that is not valid UTF-8, so the
            // name only survives if the declaration chooses the decoder.
            var read = new XteeSerializer().Deserialize<Configurations>(new MemoryStream(Encoding.GetEncoding("ISO-8859-1").GetBytes(xml)));
            Assert.Equal("Õun", read.Item[0].Name);
        }

        [Fact]
        public void TheWriterBindsThePrefixesItsAttributesNeed()
        {
            var stream = new MemoryStream();
            using (var writer = XteeXmlWriter.Create(stream))
            {
                writer.WriteStartElement("root");
                writer.WriteStartElement("empty");
                // The xsi prefix is given without a namespace, so the writer must bind it itself.
                // IsElementNil below confirms that the binding is to the schema-instance
                // namespace.
                writer.WriteAttributeString("xsi", "nil", null, "1");
                writer.WriteEndElement();
                writer.WriteStartElement("typed");
                // Both attributes carry QName values, whose prefixes the writer must declare for
                // urn:types and the XSD namespace.
                writer.WriteTypeAttribute("urn:types", "Person");
                writer.WriteArrayTypeAttribute("string", "http://www.w3.org/2001/XMLSchema", 0);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            var text = Encoding.UTF8.GetString(stream.ToArray());
            // The writer emits no XML declaration.
            Assert.DoesNotContain("<?xml", text);
            stream.Position = 0;
            using (var reader = XteeXmlReader.Create(stream))
            {
                reader.MoveToContent();
                reader.ReadStartElement("root");
                Assert.Equal("empty", reader.LocalName);
                Assert.True(reader.IsElementNil());
                // Skip leaves empty and stops on typed, the element whose attributes are checked
                // next.
                reader.Skip();
                var type = reader.GetTypeAttribute();
                // The prefix inside the type value resolves back to urn:types, which proves the
                // writer declared it in scope.
                Assert.Equal("urn:types", reader.LookupNamespace(type.Substring(0, type.IndexOf(':'))));
                var arrayType = reader.GetAttribute("arrayType", "http://schemas.xmlsoap.org/soap/encoding/");
                // A length of 0 is written as [0] after the prefixed string type.
                Assert.EndsWith(":string[0]", arrayType);
                Assert.Equal("http://www.w3.org/2001/XMLSchema", reader.LookupNamespace(arrayType.Substring(0, arrayType.IndexOf(':'))));
            }
        }

        [Fact]
        public void AnEmptySoapEnvelopeIsReadByItsOwnSerializer()
        {
            // The header holds asutus, an element the header reader does not know, then nimi. The
            // unknown one is stepped over, and nimi is still read.
            var xml = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xtee=\"http://x-tee.riik.ee/xsd/xtee.xsd\">" +
                      "<SOAP-ENV:Header><xtee:asutus>70000001</xtee:asutus><xtee:unknown>x</xtee:unknown><xtee:nimi>demo.listMethods</xtee:nimi></SOAP-ENV:Header>" +
                      "<SOAP-ENV:Body><xtee:listMethods/></SOAP-ENV:Body></SOAP-ENV:Envelope>";
            var read = new XteeSerializer().Deserialize<EmptySoapEnvelope>(Stream(xml));
            Assert.IsType<ListMethodsRequest>(read.Body);
            Assert.Equal("demo.listMethods", Assert.IsType<StandardHeader>(read.Header).Nimi);
        }

        [Fact]
        public void AnUnknownRootFailsWithMissingSerializerException()
        {
            // A root with no registered serializer raises MissingSerializerException rather than
            // yielding null.
            Assert.Throws<MissingSerializerException>(() => new XteeSerializer().Deserialize<object>(Stream("<unknown xmlns=\"urn:nothing\"/>")));
        }
    }
}
