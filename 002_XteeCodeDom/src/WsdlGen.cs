/*
 * Generates model and implementation source for a WSDL service. The constructor loads the service
 * description. Generate then walks namespaces depth-first from the port's target namespace and
 * collects class candidates for each one: messages, headers and support classes for the root
 * namespace only, and schema types for every namespace. It also deletes existing output folders,
 * reports the candidate count to the threshold callback, and finally writes each candidate while
 * calling the increment callback. The visited-namespace list, the candidate list and the envelope
 * namespace declarations are fields shared across this recursion.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using log4net;
using Xtee.CodeDom.DeclarationBuilders;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;
using Xtee.Core.Services.Description;
using Xtee.Core.Utils;
using Message = Xtee.Core.Services.Description.Message;

namespace Xtee.CodeDom
{
    public class WsdlGen
    {
        /// <summary>
        /// Shared by all instances and by the nested OutputCleaner.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(WsdlGen));
        private readonly string _implementationRootPath;
        private readonly string _modelRootPath;
        private readonly Description _description;
        /// <summary>
        /// Both callbacks are assigned by Generate and then called during collection and writing.
        /// </summary>
        private SetProgressThreshold _progressThreshold;
        private IncrementProgress _incrementProgress;

        public delegate void SetProgressThreshold(int count);
        public delegate void IncrementProgress();
        /// <summary>
        /// Namespaces already visited by CollectCandidates. A namespace is marked before its
        /// schemas are read, so the recursion never visits it twice.
        /// </summary>
        private List<string> _generatedForNamespaces = new List<string>();
        private List<ClassInfo> _codeCandidates = new List<ClassInfo>();
        private bool generateClientMethodsNamely = true;
        private readonly ServiceInfo _serviceInfo;
        private string _adapterName;
        /// <summary>
        /// Declarations of namespaces referenced from generated classes, taken from the
        /// description, with each namespace listed once. Generate does not clear this list, so a
        /// second run keeps earlier entries.
        /// </summary>
        private List<XmlQualifiedName> _otherNamespaceDeclarations = new List<XmlQualifiedName>();
        private readonly bool _generateXroadIdentifiers;

        /// <summary>
        /// The WSDL is loaded once here, and every Generate call reuses this description.
        /// </summary>
        public WsdlGen(string implementationRootPath, string modelRootPath, string wsdlpath, string adapterName, ServiceInfo serviceInfo, bool generateXroadIdentifiers = false)
        {
            _modelRootPath = modelRootPath;
            _implementationRootPath = implementationRootPath;
            _adapterName = adapterName;
            _serviceInfo = serviceInfo;
            _generateXroadIdentifiers = generateXroadIdentifiers;
            var location = new WsdlLocation(wsdlpath);
            log.Info("Loading service description from : ["+location.FullPath+"]");
            _description = Description.Load(location);
            log.Info("Service description loaded.");
        }

        public bool GenerateClientMethodsNamely { get { return generateClientMethodsNamely; } set { generateClientMethodsNamely = value; } }
        public string ImplementationRootPath { get { return _implementationRootPath; } }
        public string ModelRootPath { get { return _modelRootPath; } }

        public void Generate()
        {
            Generate(x =>
                     {}, () =>
                         {});
        }

        /// <summary>
        /// Both lists are reset, so each call starts with no visited namespaces and no candidates.
        /// The threshold is reported only after collection, because the count depends on every
        /// namespace reached.
        /// </summary>
        public void Generate(SetProgressThreshold progressThreshold, IncrementProgress incrementProgress)
        {
            _progressThreshold = progressThreshold;
            _incrementProgress = incrementProgress;
            _generatedForNamespaces = new List<string>();
            _codeCandidates = new List<ClassInfo>();
            CollectCandidates(_description.Port.TargetNamespace.Namespace);
            // Progress is counted once per candidate of every namespace visited.
            _progressThreshold(_codeCandidates.Count);
            WriteCode();
        }

        private void CollectCandidates(string targetNamespace)
        {
            var classes = new List<ClassInfo>();
            // Marking the namespace first stops a cycle between namespaces from recursing back
            // here.
            _generatedForNamespaces.Add(targetNamespace);
            // The target namespace is used only in log messages; the port's whole schema set is
            // compiled on each visit.
            var compiledSchemaSet = CompileSchema(targetNamespace);

            // Output folders for this namespace are deleted in both roots before anything is
            // written, so files from earlier runs do not remain.
            CleanOutput(targetNamespace);

            if (_description.Port.TargetNamespace.Namespace == targetNamespace)
                classes.AddRange(GetMessages()
                                    .Concat(GetHeaders())
                                    .Concat(GetSupportClasses()));

            // Only schemas whose target namespace is the current one contribute types here.
            var schemaClasses = GetSchemaClasses(compiledSchemaSet.Schemas(targetNamespace).Cast<XmlSchema>());
            classes.AddRange(schemaClasses);

            // Only schema-based classes are scanned; message, header and support classes add no
            // namespaces to follow.
            var otherNamespaces = OtherUsedNamespaces(classes.OfType<SchemaObjectClassInfo>()).ToList();
            // This namespace is referenced but never generated.
            otherNamespaces.Remove("http://ws-i.org/profiles/basic/1.1/xsd");

            // Must run before recursing, so a namespace missing from the description's
            // declarations fails before deeper namespaces are visited. The identifiers namespace
            // is declared on the envelope even when its classes are not generated.
            AddSoapEnvelopeOtherNamespaceDeclarations(otherNamespaces, targetNamespace);

            // The identifiers namespace is skipped unless the constructor flag asks for it; its
            // classes come with Xtee.Core.
            if(!_generateXroadIdentifiers)
                otherNamespaces.Remove("http://x-road.eu/xsd/identifiers");

            _codeCandidates.AddRange(classes);
            // Recursion happens after this namespace's classes are added, so candidates are
            // written in depth-first discovery order; a namespace that an earlier branch already
            // visited is skipped.
            otherNamespaces.Where(x => !_generatedForNamespaces.Contains(x)).Each(CollectCandidates);
        }

        /// <summary>
        /// Each namespace is added once. A namespace not yet listed must be declared in the
        /// description, or generation stops with an exception that names the namespace and the
        /// namespace that referenced it.
        /// </summary>
        private void AddSoapEnvelopeOtherNamespaceDeclarations(List<string> namespaces, string targetNamespace)
        {
            foreach (var @namespace in namespaces)
            {
                if(_otherNamespaceDeclarations.All(x=>x.Namespace != @namespace))
                {
                    var declaration = _description.Namespaces.FirstOrDefault(x => x.Namespace == @namespace);
                    if(declaration != null)
                        _otherNamespaceDeclarations.Add(declaration);
                    else
                        throw new System.Exception(string.Format("Namespace {0} declaration missing from wsdl definitions. Referenced from {1}.", @namespace, targetNamespace));
                }
            }
        }

        private void CleanOutput(string targetNamespace)
        {
            new OutputCleaner().Clean(_modelRootPath, targetNamespace);
            new OutputCleaner().Clean(_implementationRootPath, targetNamespace);
        }

        private XmlSchemaSet CompileSchema(string targetNamespace)
        {
            log.Info(string.Format("Compiling schemas in namespace {0}", targetNamespace));
            try
            {
                // The try block only adds a log line on failure; throw rethrows the original
                // exception unchanged.
                var schemaSet =_description.Port.Compiler.Compile();
                log.Info("Schema '"+targetNamespace+"' compile successful.");
                return schemaSet;
            }
            catch (System.Exception)
            {
                log.Info("Schema '" + targetNamespace + "' compile failed.");
                throw;
            }
        }

        private void WriteCode()
        {
            // Each candidate writes into both roots with CodeBuilderForm.All and then advances
            // progress once, matching the count passed to the threshold.
            _codeCandidates.Each(x => {
                             x.CreateWriter(ModelRootPath, ImplementationRootPath, CodeBuilderForm.All).Write();
                             _incrementProgress();
            });
        }

        /// <summary>
        /// Keeps the namespaces of property types and base types, of the classes and of their
        /// nested anonymous classes, other than XML Schema and SOAP encoding that have not been
        /// visited yet; the prefix match also covers variants under those URIs.
        /// </summary>
        private IEnumerable<string> OtherUsedNamespaces(IEnumerable<SchemaObjectClassInfo> generatedClasses)
        {
            return generatedClasses.SelectMany(WithNestedClasses).SelectMany(
                y =>
                y.Properties.Select(k => k.SchemaTypeName)
                 .Concat(y.Extension != null ? new[] { y.Extension.NameInfo.QualifiedName } : new XmlQualifiedName[0])
                 .Where(
                    k => !k.IsEmpty
                         && !k.Namespace.StartsWith("http://www.w3.org/2001/XMLSchema", System.StringComparison.OrdinalIgnoreCase)
                         && !k.Namespace.StartsWith("http://schemas.xmlsoap.org/soap/encoding", System.StringComparison.OrdinalIgnoreCase)
                         && !_generatedForNamespaces.Contains(k.Namespace)).Select(
                             m => m.Namespace)).Distinct();
        }

        private static IEnumerable<SchemaObjectClassInfo> WithNestedClasses(SchemaObjectClassInfo clazz)
        {
            // A class comes before its anonymous classes, which are flattened depth-first.
            return new[] { clazz }.Concat(clazz.GetAnonymousClasses().SelectMany(WithNestedClasses));
        }

        private IList<ClassInfo> GetSchemaClasses(IEnumerable<XmlSchema> schemas)
        {
            // Every type of each schema is converted. Null conversions and classes whose
            // CanGenerate is false are dropped.
            return schemas.SelectMany(x => x.SchemaTypes.Values.Cast<XmlSchemaObject>())
                          .Select(x => x.ToClassInfo(_description.Port.Resolver))
                          .WhereNotNull()
                          .Where(x => x.CanGenerate())
                          .ToList();
        }

        private IEnumerable<ClassInfo> GetMessages()
        {
            // Distinct removes duplicate message classes.
            return _description.Messages.Select(x => x.ToClassInfo()).Distinct();
        }

        /// <summary>
        /// Header conversions are cast to ClassInfo and copied into a new list on each call.
        /// </summary>
        public List<ClassInfo> GetHeaders()
        {
            return (from xmlSchemaObject in (from x in _description.Headers
                                             select x.ToClassInfo())
                    select (ClassInfo)xmlSchemaObject).ToList();
        }

        private IEnumerable<ClassInfo> GetSupportClasses()
        {
            // The query class takes the shared namespace declaration list filled during
            // collection.
            yield return new SupportClassInfo(new SupportClassNameInfo(_description.Port, _adapterName, "XteeQuery").PrependAdapterNameToName().SupportsClientSide(), new ClientEndPointDeclarationBuilder(_description, generateClientMethodsNamely, _adapterName, _serviceInfo, _otherNamespaceDeclarations));
            // The service class gets the adapter name prefix but no client-side flag.
            yield return new SupportClassInfo(new SupportClassNameInfo(_description.Port, _adapterName, "XteeService").PrependAdapterNameToName(), new ServiceEndPointDeclarationBuilder(_description));
            // The operation metainfo list keeps its plain name, without the adapter prefix.
            yield return new SupportClassInfo(new SupportClassNameInfo(_description.Port, _adapterName, "XteeOperationMetainfoList"), new OperationMetainfoListDeclarationBuilder(_description));

        }

        private class OutputCleaner
        {
            /// <summary>
            /// The namespace URI is mapped to its code namespace and used as a folder name under
            /// root. The folder is deleted recursively only if it exists.
            /// </summary>
            public void Clean(string root, string targetNamespace)
            {
                var codeNamespace = new XmlQualifiedName(string.Empty, targetNamespace).ToCodeNamespace();
                var dir = System.IO.Path.Combine(root, codeNamespace);
                if(System.IO.Directory.Exists(dir))
                {
                    log.Info("Cleaning output : "+dir);
                    System.IO.Directory.Delete(dir, true);
                    log.Info("Done cleaning.");
                }
            }
        }

    }
}
