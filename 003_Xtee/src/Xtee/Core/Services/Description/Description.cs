/*
 * Loads a WSDL that must expose exactly one port, then keeps its embedded XML schemas and the
 * schemas they import, and answers lookups over them. Load reads the document, and Create checks
 * the port count and builds the instance. Create then lets Port.Create fill in the port and
 * finally attaches the parsed ServiceDescription. Namespaces, Headers, Messages, ObjectCount and
 * GetHeaderMessage read Port or _serviceDescription, so they work only once Create has finished.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.Core.Services.Description
{
    public class Description
    {
        private readonly List<XmlSchema> _schemas;
        /// <summary>
        /// Import declarations from every schema, collected once in the constructor; their Schema
        /// may be null if the import was not resolved.
        /// </summary>
        private readonly List<XmlSchemaImport> _imports;
        private ServiceDescription _serviceDescription;
        private List<XmlQualifiedName> _namespaces;

        public List<XmlQualifiedName> Namespaces
        {
            get
            {
                // Built on first access and cached, so later calls return the same list instance.
                if (_namespaces != null)
                    return _namespaces;

                _namespaces = new List<XmlQualifiedName>();
                _namespaces.AddRange(_serviceDescription.Namespaces.ToArray().ToList());
                // Takes namespace declarations only from schemas whose target namespace equals the
                // WSDL's own.
                IEnumerable<XmlQualifiedName> schemaNamespaces = from d in Schemas(_serviceDescription.TargetNamespace).ToList() from e in d.Namespaces.ToArray().ToList() select e;
                foreach (XmlQualifiedName @namespace in schemaNamespaces)
                {
                    // A schema prefix is kept only if its namespace URI is not already present, so
                    // WSDL declarations win. For example, if the WSDL maps tns to urn:a and a
                    // schema maps x to urn:a, then x is dropped.
                    if (_namespaces.All(x => x.Namespace != @namespace.Namespace))
                        _namespaces.Add(@namespace);
                }

                return _namespaces;
            }
        }

        public Port Port { get; internal set; }

        /// <summary>
        /// Where the WSDL was loaded from; relative schema locations resolve against it.
        /// </summary>
        public WsdlLocation Location { get; private set; }

        public Description(List<XmlSchema> schemas)
        {
            _schemas = schemas;
            _imports = (from x in _schemas from XmlSchemaImport include in x.Includes.OfType<XmlSchemaImport>() select include).ToList();
        }

        public IEnumerable<XmlSchema> Schemas(string targetNamespace)
        {
            IEnumerable<XmlSchema> xmlSchemas = _schemas.Where(x => x.TargetNamespace == targetNamespace);
            // Imported schemas count as well, while unresolved imports with a null Schema are
            // skipped.
            List<XmlSchema> childSchemas = _imports.Where(x => x.Schema != null && x.Schema.TargetNamespace == targetNamespace).Select(x => x.Schema).ToList();
            xmlSchemas = xmlSchemas.Concat(childSchemas);
            return xmlSchemas;
        }

        public IEnumerable<XmlSchema> AllWsdlTypesSchemas()
        {
            List<XmlSchema> rest = _imports.Where(x => x.Schema != null).Select(x => x.Schema).ToList();
            return _schemas.Concat(rest);
        }

        public int ObjectCount(string targetNamespace)
        {
            // Counts named schema types that can generate code. When the namespace is the port's,
            // it adds one per message, and Messages yields two per operation.
            int classLibrarySchemaTypes = Schemas(targetNamespace).SelectMany(x => x.SchemaTypes.Values.Cast<XmlSchemaObject>()).Count(x => x.CanGenerateCode());
            int wsdlSchemaMessages = Port.TargetNamespace.Namespace == targetNamespace ?  Messages.Count() : 0;
            return classLibrarySchemaTypes + wsdlSchemaMessages;
        }

        public IEnumerable<Header> Headers
        {
            // Input headers of all operations come first, then output headers, in operation order.
            get { return Port.Operations.Select(x => x.InputHeader).Concat(Port.Operations.Select(x => x.OutputHeader)); }
        }

        public IEnumerable<Message> Messages
        {
            // Outputs of all operations come first, then inputs.
            get { return Port.Operations.Select(x => x.Output).Concat(Port.Operations.Select(x => x.Input)); }
        }

        public static Description Load(WsdlLocation location)
        {
            return Load(location, false);
        }

        public static Description Load(WsdlLocation location, bool justOperations)
        {
            using (XmlReader reader = XmlReader.Create(location.FullPath))
            {
                // The second argument asks ServiceDescription.Read to validate the document while
                // reading.
                ServiceDescription serviceDescription = ServiceDescription.Read(reader, true);
                return Create(serviceDescription, location, justOperations);
            }
        }

        private static Description Create(ServiceDescription fromDescription, WsdlLocation location, bool justOperations)
        {
            List<System.Web.Services.Description.Port> ports = fromDescription.Services.Cast<System.Web.Services.Description.Service>().SelectMany(y => y.Ports.Cast<System.Web.Services.Description.Port>()).ToList();
            // Ports are gathered across all services, so two services with one port each are also
            // rejected.
            if (ports.Count > 1)
            {
                throw new ServiceDescriptionException("Only single port expected in wsdl. Found many.");
            } 
            if (ports.Count == 0)
            {
                throw new ServiceDescriptionException("Couldn't find port from wsdl.");
            }

            System.Web.Services.Description.Port port = ports.First();
            fromDescription.EnsureInTargetNamespace(port.Binding, "Binding", "port", port.Name);

            List<XmlSchema> schemas = fromDescription.Types.Schemas.ToList();
            var toReturn = new Description(schemas) { Location = location };
            Services.Description.Port.Create(port, toReturn, justOperations);
            // Assigned only after the port is built, so anything reading _serviceDescription
            // before Create returns sees null.
            toReturn._serviceDescription = fromDescription;
	    return toReturn;
        }

        public System.Web.Services.Description.Message GetHeaderMessage(XmlQualifiedName qualifiedName)
        {
            // Matches on the local name only; the namespace part of qualifiedName plays no role in
            // the lookup.
            System.Web.Services.Description.Message message = _serviceDescription.Messages.Cast<System.Web.Services.Description.Message>().FirstOrDefault(x => x.Name == qualifiedName.Name);
            if (message != null) return message;
            throw new System.Exception("Couldn't locate header message " + qualifiedName);
        }
    }
}
