/*
 * Loads a WSDL service description from a URL or a file and derives X-tee metadata from it.
 * ReadServiceDesription fills the shared serviceDescription field, which GetServiceBindingInfo,
 * GetMethodList and the private lookups read without loading it themselves, while CompileSchema
 * loads it on demand when it is still null. Producer names come from the producer attribute of an
 * xtee address element on a port, and versions come from an xtee version element on an operation
 * binding. CompileSchema compiles the schemas of one target namespace and then validates every
 * port of every service.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Web.Services.Description;
using System.Xml.Serialization;
using log4net;

namespace Xtee.Core
{
    public class XteeServiceDescriptionReader
    {
        static readonly log4net.ILog log = LogManager.GetLogger(typeof(XteeServiceDescriptionReader));

        /// <summary>
        /// Either a location starting with "http" or a file path, tried as given and then relative
        /// to the application base directory.
        /// </summary>
        private string wsdlPath; 
        
        /// <summary>
        /// Null until ReadServiceDesription succeeds.
        /// </summary>
        private ServiceDescription serviceDescription;

        public ServiceDescription ServiceDescription
        {
            get { return serviceDescription; }
        }
        public XteeServiceDescriptionReader(string path)
        {
            wsdlPath = path;
        }

        /// <summary>
        /// Failures inside the try block, including the not-found check, are logged and rethrown
        /// wrapped in a plain Exception that names the path; only a null path throws
        /// ArgumentNullException directly.
        /// </summary>
        public void ReadServiceDesription()
        {
            if (wsdlPath == null)
            {
                log.Error("", new ArgumentNullException("wsdlpath"));
                throw new ArgumentNullException("wsdlpath");
            }

            log.Info("Loading service desription : [" + wsdlPath + "]");  

            try
            {
                XmlReader reader = null;
                // This is a prefix match, so "https" locations are also opened by XmlReader.Create
                // as URLs.
                if (wsdlPath.StartsWith("http"))
                    reader = XmlReader.Create(wsdlPath);
                else
                {
                    if (!File.Exists(wsdlPath) && !File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, wsdlPath)))
                    {
                        log.Error("", new FileNotFoundException(wsdlPath, wsdlPath));
                        throw new FileNotFoundException(wsdlPath, wsdlPath);
                    }

                    // The path as given takes precedence; for example, "service.wsdl" that is
                    // missing from the current directory but present under BaseDirectory is opened
                    // by its full path there.
                    if (File.Exists(wsdlPath))
                        reader = XmlReader.Create(wsdlPath);
                    else if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, wsdlPath)))
                    {
                        FileInfo file = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, wsdlPath));
                        reader = XmlReader.Create(file.FullName);
                    }
                }

                if (reader == null)
                    throw new FileNotFoundException(wsdlPath);

                using (reader)
                {
                    // The second argument enables validation while reading, and the using block
                    // disposes the reader afterwards.
                    serviceDescription = ServiceDescription.Read(reader, true);
                }
            }
            catch (Exception e)
            {
                log.Error("Ei õnnestunud teenuse kirjeldust laadida asukohaga [" + wsdlPath + "]", e);
                throw new Exception("Ei õnnestunud teenuse kirjeldust laadida asukohaga [" + wsdlPath + "]", e);
            }
        }

        /// <summary>
        /// Returns the first producer attribute found on an xtee address extension of the port; a
        /// port without one, including a port with no extensions at all, is logged and makes this
        /// method throw.
        /// </summary>
        public static string ReadProducerName(Port port)
        {
            if (port.Extensions.Count > 0)
            {
                foreach (object o in port.Extensions)
                {
                    if (o is XmlLinkedNode)
                    {
                        XmlLinkedNode node = (XmlLinkedNode)o;
                        if (node.LocalName == "address" && node.NamespaceURI == "http://x-tee.riik.ee/xsd/xtee.xsd")
                        {
                            if (node.Attributes != null)
                            {
                                XmlAttribute attr = node.Attributes["producer"];
                                if (attr != null)
                                    return attr.Value;
                            }
                        }
                    }
                }
            }
            log.Error("Producer name not found  as referenced in port [" + port.Name + "], producer name must be present in xtee:address element as producer attribute ");
            throw new Exception("Producer name not found  as referenced in port [" + port.Name + "], producer name must be present in xtee:address element as producer attribute ");
        }

        /// <summary>
        /// Gives one entry per operation of every binding. ReadServiceDesription must have run
        /// first, because serviceDescription is not loaded here.
        /// </summary>
        public List<ServiceBindingInformation> GetServiceBindingInfo()
        {
            List<ServiceBindingInformation> methodlist = new List<ServiceBindingInformation>();

            foreach (Binding bind in serviceDescription.Bindings)
            {
                foreach (OperationBinding op in bind.Operations)
                {
                    // Null when the operation has no xtee version element.
                    string version = GetXteeVersion(op);

                    // Looked up again for every operation of the same binding, and this can throw
                    // through ReadProducerName when the matching port lacks a producer.
                    string producer = GetProducer(bind.Name);

                    ServiceBindingInformation bindingInfo = new ServiceBindingInformation(bind.Name, bind.Type, version, producer, op.Name);
                    methodlist.Add(bindingInfo);
                }
            }
            return methodlist;
        }

        /// <summary>
        /// Returns the producer of the first port, across all services, whose binding name matches;
        /// returns an empty string when no port references the binding.
        /// </summary>
        private string GetProducer(string bindingName)
        {
            foreach (Service service in serviceDescription.Services)
            {
                foreach (Port port in service.Ports)
                {
                    if (port.Binding.Name == bindingName)
                    {
                        return ReadProducerName(port);   
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the inner text of the first xtee version extension element, or null when there
        /// is none.
        /// </summary>
        private string GetXteeVersion(OperationBinding operation)
        {
            if (operation.Extensions.Count > 0)
            {
                foreach (object o in operation.Extensions)
                {
                    if (o is XmlLinkedNode)
                    {
                        XmlLinkedNode node = (XmlLinkedNode)o;
                        if (node.LocalName == "version" && node.NamespaceURI == "http://x-tee.riik.ee/xsd/xtee.xsd")
                        {
                            return node.InnerText;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only schemas whose target namespace equals targetNamespace are added, so other schemas
        /// embedded in the WSDL are left out; validation runs only after compilation.
        /// </summary>
        public virtual void CompileSchema(XmlSchemaSet schemaSet, string targetNamespace, ISchemaObjectLocater objectLocater)
        {
            if (serviceDescription == null)
            {
                ReadServiceDesription();
            }

            log.Info("Compiling schemas : [" + wsdlPath + "]");

            SchemaSetCompiler compiler = new SchemaSetCompiler(schemaSet);
            compiler.Add(serviceDescription.Types.Schemas.ToList().Where(x => x.TargetNamespace == targetNamespace));
            compiler.Compile();

            ValidateServices(objectLocater);
        }

        private void ValidateServices(ISchemaObjectLocater objectLocater)
        {
            foreach (Service service in serviceDescription.Services)
            {
                foreach (ServicePortInfo port in GetServicePortInfos(service))
                {
                    // Ports that yield no validator are skipped rather than treated as errors.
                    ServiceValidator serviceValidator = port.GetServiceValidator(objectLocater);

                    if (serviceValidator == null)
                        continue;

                    serviceValidator.Validate();
                }
            }
        }

        /// <summary>
        /// Builds one entry per port; because ReadProducerName throws on a port without a producer,
        /// a single such port fails the whole call.
        /// </summary>
        public static List<ServicePortInfo> GetServicePortInfos(Service o)
        {
            List<ServicePortInfo> ports = new List<ServicePortInfo>();
            foreach (Port port in o.Ports)
            {
                ports.Add(new ServicePortInfo(ReadProducerName(port), port.Binding, o.ServiceDescription));
            }
            return ports;
        }
        
        /// <summary>
        /// Only import entries are checked, with an exact namespace match; other kinds of includes
        /// are ignored.
        /// </summary>
        public static bool HasImport(string ns, XmlSchema schema)
        {
            foreach (XmlSchemaObject o in schema.Includes)
            {
                if (o is XmlSchemaImport)
                {
                    if (((XmlSchemaImport)o).Namespace == ns)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new list with the same entries as GetServiceBindingInfo and has the same
        /// precondition that the description is already loaded.
        /// </summary>
        public List<ServiceBindingInformation> GetMethodList()
        {
            List<ServiceBindingInformation> methodlist = new List<ServiceBindingInformation>();
            foreach (ServiceBindingInformation bindingInfo in GetServiceBindingInfo())
            {
               methodlist.Add(bindingInfo);
            }
            return methodlist;
        }
    }
}
