/*
 * Checks WSDL handling from several sides: Description.Load, compiling a port's schemas, and
 * resolving its header element and type. It also covers refusal of rpc/encoded WSDL, the older
 * XteeServiceDescriptionReader with SOAP-encoded arrays, and soap:header extensions nested inside
 * MIME bindings. Test WSDLs come from the Data folder beside the test binaries, never from the
 * working directory, so relative schema imports must resolve against the WSDL's own location.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Services.Description;
using Xunit;

namespace Xtee.Tests
{
    public class DescriptionTests
    {
        const string XRoad = "http://x-road.eu/xsd/xroad.xsd";

        /// <summary>
        /// Resolves against the application base directory, so the path does not depend on where
        /// the runner was started.
        /// </summary>
        static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        [Theory]
        [InlineData("persons.wsdl")]
        [InlineData("persons-v4-http.wsdl")]
        [InlineData("persons-v4-swaref-mime.wsdl")]
        public void LoadsAndCompilesOfflineFromAnotherDirectory(string wsdl)
        {
            // Guards the premise of the test. If the data folder were the working directory,
            // relative imports could resolve by accident and the test would prove nothing.
            Assert.NotEqual(Path.GetDirectoryName(DataPath(wsdl)), Environment.CurrentDirectory.TrimEnd('/'));
            var description = Description.Load(new WsdlLocation(DataPath(wsdl)));
            description.Port.Compiler.Compile();
            // The import itself resolved (beside the WSDL, or to the bundled copy of its published location).
            Assert.Single(description.Schemas(XRoad));

            // The client header element must resolve to the identifiers schema type, and that type
            // must in turn be locatable, which needs the chained imports to be compiled.
            var client = description.Port.Resolver.LocateElementBy(new XmlQualifiedName("client", XRoad));
            Assert.Equal(new XmlQualifiedName("XRoadClientIdentifierType", "http://x-road.eu/xsd/identifiers"), client.SchemaTypeName);
            Assert.NotNull(description.Port.Resolver.LocateTypeBy(client.SchemaTypeName));
            // Every operation must end up with exactly five input header bindings.
            Assert.All(description.Port.Operations, o => Assert.Equal(5, o.InputHeader.Bindings.Count));
        }

        [Fact]
        public void RpcEncodedWsdlIsRefused()
        {
            // Load fails before any schema is compiled. The exact message is asserted, so
            // rewording it breaks this test.
            var e = Assert.Throws<NotImplementedException>(() => Description.Load(new WsdlLocation(DataPath("legacy-xtee-v2-rpc.wsdl"))));
            Assert.Equal("Wsdl must be in document/literal style.", e.Message);
        }

        [Fact]
        public void OlderReaderCompilesSoapEncArraysAgainstBundledSchemas()
        {
            var reader = new XteeServiceDescriptionReader(DataPath("legacy-xtee-v2-rpc.wsdl"));
            var schemaSet = new XmlSchemaSet();
            const string tns = "http://producers.demo.xtee.riik.ee/producer/demo";
            // CompileSchema adds the schema of the target namespace to schemaSet. The resolver is
            // keyed by the tns prefix and the same namespace.
            reader.CompileSchema(schemaSet, tns, new SchemaObjectResolver(new XmlQualifiedName("tns", tns), schemaSet, null));
            // The compiled schema has exactly one global type, and IsSoapEncArray must recognise
            // it as a SOAP-encoded array.
            Assert.True(schemaSet.Schemas(tns).Cast<XmlSchema>().Single().SchemaTypes.Values.Cast<XmlSchemaObject>().Single().IsSoapEncArray());
            Assert.Equal("demo.echo.v1", reader.GetMethodList().Single().ToString());
        }

        [Fact]
        public void MimeHeaderMessageWithoutPrefixTakesTheTargetNamespace()
        {
            var header = new XmlDocument().CreateElement("soap", "header", "http://schemas.xmlsoap.org/wsdl/soap/");
            header.SetAttribute("message", "requestheader");
            header.SetAttribute("part", "client");
            var part = new MimePart();
            part.Extensions.Add(header);
            var related = new MimeMultipartRelatedBinding();
            related.Parts.Add(part);
            var input = new InputBinding();
            input.Extensions.Add(related);

            // The message attribute has no prefix, so GetHeaderBindings gives it the namespace of
            // the name passed in. The header is still found although it sits inside a MIME part of
            // a multipart/related binding.
            var binding = input.Extensions.GetHeaderBindings(new XmlQualifiedName("tns", "http://ns")).Single();
            Assert.Equal(new XmlQualifiedName("requestheader", "http://ns"), binding.Message);
            Assert.Equal("client", binding.Part);
        }
    }
}
