/*
 * Builds the class model that generated code is written from, using three sources. An X-Road SOAP
 * header contributes its bound elements as properties, a document/literal wrapped message
 * contributes its wrapper element's children, and a complex type contributes its items along with
 * its extension chain. In the message and complex-type constructors, attributes are added before
 * elements. Loading a complex type creates one class per level while following GetExtensionType,
 * links each new class to the previous one through Parent and Extension, and returns the first
 * class created. Anonymous classes hang off their container through NestContainer, which
 * GetFullParentPath follows to build dotted nested names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Services.Description;
using Xtee.Core.Utils;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;
using log4net;

namespace Xtee.CodeDom.MetaInfo {
    public class SchemaObjectClassInfo : ClassInfo {
        private static readonly ILog log = LogManager.GetLogger(typeof(SchemaObjectClassInfo));

        public bool IsMessage { get; protected set; }
        public SchemaObjectClassInfo Extension { get; protected set; }
        public string DeclarationPath { get; protected set; }

        public bool IsAbstract { get; protected set; }
        public ParticleType ParticleType { get; protected set; }



        /// <summary>
        /// Only entity names can be anonymous, so message and header classes never are.
        /// </summary>
        public bool IsAnonymous { get { return NameInfo as EntityClassNameInfo != null && (NameInfo as EntityClassNameInfo).IsAnonymous; } }
        

        public SchemaObjectClassNameInfo NameInfo { get { return (SchemaObjectClassNameInfo)GetNameInfo(); } }

        /// <summary>
        /// For an array item, elementInfo is required, and a prefix is needed when the array
        /// element and its item element sit in different namespaces or the schema qualifies
        /// elements. Otherwise header classes always need a prefix, as does any property outside
        /// the resolver's target namespace or one from a schema with elementFormDefault qualified.
        /// </summary>
        public bool PropertyNeedsPrefix(string propertyNamespace, bool forArrayItem, ElementInfo elementInfo) {
            if (forArrayItem) {
                if(elementInfo == null)
                    throw new Exception("infoBase should be ElementInfo when forArrayItem");
                return elementInfo.QualifiedName.Namespace != elementInfo.ArrayItemElementInfo.QualifiedName.Namespace ||
                    elementInfo.Schema.ElementFormDefault == XmlSchemaForm.Qualified;
            }else
                if (NameInfo is HeaderClassNameInfo || Resolver.TargetNamespace.Namespace != propertyNamespace ||
                (elementInfo != null && elementInfo.Schema.ElementFormDefault == XmlSchemaForm.Qualified))
                return true;
            return false;
        }

        /// <summary>
        /// A read-only view over the live list, so properties added later still show through.
        /// </summary>
        public ReadOnlyCollection<InfoBase> Properties {
            get { return new ReadOnlyCollection<InfoBase>(_properties); }
        }

        /// <summary>
        /// Every property must be an ElementInfo, which the header constructor guarantees. The
        /// client, id and protocolVersion elements of the X-Road namespace must each be among them,
        /// or this throws naming the operation.
        /// </summary>
        private void ValidateAllXroadRequiredHeaderElementsAreDescribed(Header header) {
            if (_properties.Cast<ElementInfo>().All(x => x.Element.QualifiedName != new XmlQualifiedName("client", "http://x-road.eu/xsd/xroad.xsd"))) throw new Exception(string.Format("Required header client missing in operation {0} bindings.", header.Operation.Name));
            if (_properties.Cast<ElementInfo>().All(x => x.Element.QualifiedName != new XmlQualifiedName("id", "http://x-road.eu/xsd/xroad.xsd"))) throw new Exception(string.Format("Required header id missing in operation {0} bindings.", header.Operation.Name));
            if (_properties.Cast<ElementInfo>().All(x => x.Element.QualifiedName != new XmlQualifiedName("protocolVersion", "http://x-road.eu/xsd/xroad.xsd"))) throw new Exception(string.Format("Required header protocolVersion missing in operation {0} bindings.", header.Operation.Name));
        }

        readonly List<ClassInfo> anonymousClasses = new List<ClassInfo>();
        readonly List<InfoBase> choiceProps = new List<InfoBase>();
        readonly List<SchemaObjectClassInfo> globalAnonymousClasses = new List<SchemaObjectClassInfo>();
        readonly List<InfoBase> _properties = new List<InfoBase>();

        /// <summary>
        /// When a parent is given, it becomes this class's Parent and its Extension points back to
        /// this class, which is how Load chains extension levels.
        /// </summary>
        protected SchemaObjectClassInfo(ClassNameInfo nameInfo, ParticleType particleType, bool isAbstract, string declarationPath, SchemaObjectClassInfo parent)
            : base(nameInfo) {
            if (parent != null) {
                this.Parent = parent;
                this.Parent.Extension = this;
            }
            this.DeclarationPath = declarationPath;
            this.ParticleType = particleType;
            this.IsAbstract = isAbstract;
            this.Parent = parent;
        }

        public SchemaObjectClassInfo(HeaderClassNameInfo nameInfo, Header header)
            : this(nameInfo, ParticleType.All, false, string.Empty, null) {
            IsMessage = true;

            var xroadServiceQualifiedName = new XmlQualifiedName("service", "http://x-road.eu/xsd/xroad.xsd");

            var serviceDescriptorPresentInTheHeader = false;
            // Each header binding must resolve to a message, then a part with the bound name, then
            // a schema element; any missing link throws.
            foreach (System.Web.Services.Description.SoapHeaderBinding binding in header.Bindings) {
                var message = binding.Message.ToMessage(Resolver);
                if (message == null) throw new Exception("Cannot find message as referenced in  binding part [" + binding.Message + "] ");
                var part = message.Parts.Cast<System.Web.Services.Description.MessagePart>().FirstOrDefault(x => x.Name == binding.Part);
                if (part == null) throw new Exception("Cannot find message part as referenced in binding [" + binding.Part + "] ");

                var element = part.Element.ToSchemaElement(Resolver);
                if (element == null) throw new Exception("Cannot find schema element as referenced in part [" + part.Element + "] ");
                AddProperty(new ElementInfo(element, this));
                if (element.QualifiedName == xroadServiceQualifiedName) serviceDescriptorPresentInTheHeader = true;
            }

            // A header with no bound service element still gets one, optional through MinOccurs 0.
            if (!serviceDescriptorPresentInTheHeader) {
                var serviceElement = xroadServiceQualifiedName.ToSchemaElement(Resolver);
                //Make it optionally
                serviceElement.MinOccurs = 0;
                AddProperty(new ElementInfo(serviceElement, this));
            }

            // Output headers also get an optional requestHash unless a property already has that
            // local name, whatever its namespace.
            if (header.HeaderType == HeaderType.Output && Properties.OfType<ElementInfo>().All(x => x.Element.Name != "requestHash")) {
                var name = new XmlQualifiedName("requestHash", "http://x-road.eu/xsd/xroad.xsd");
                var element = name.ToSchemaElement(Resolver);
                element.MinOccurs = 0;
                AddProperty(new ElementInfo(element, this));
            }
            // Runs after the service and requestHash additions, so only client, id and
            // protocolVersion have to come from the bindings.
            ValidateAllXroadRequiredHeaderElementsAreDescribed(header);
        }

        protected SchemaObjectClassInfo(MessageClassNameInfo nameInfo, Message message)
            : this(nameInfo, ParticleType.Sequence, false, string.Empty, null) {
            IsMessage = true;
            // Exactly one part is expected: more than one throws here, and none makes First throw.
            if (message.Parts.Count() > 1) throw new Exception("More that one message part for message " + message.Name);

            var part = message.Parts.First();
            log.Info(".");
            if (!part.Element.IsEmpty) {
                var element = part.Element.ToSchemaElement(Resolver);
                if (element == null) {
                    throw new Exception("Cannot find schema element as referenced in part [" + part.Element + "] ");
                }

                // An array element becomes a single property, and any other element is unwrapped
                // into its children.
                if (Xtee.Core.ServiceDescriptionExtensions.IsArray(element)) {
                    AddProperty(new ElementInfo(element, this));
                } else {
                    // Anonymous elements carry their type inline in SchemaType, while named ones
                    // use the resolved ElementSchemaType.
                    var type = element.IsAnonymous() ? element.SchemaType : element.ElementSchemaType;

                    var complexType = type as XmlSchemaComplexType;

                    if (complexType == null) {
                        throw new Exception("document/literal wrapped style allows wrapped element to be only complex type where elemens in sequence, currently not complex type, troublesome message is: " + message.Name);
                    }
                    var particleType = XmlSchemaComplexTypeWrapper.GetParticleType(complexType, Resolver);
                    if (particleType != ParticleType.Sequence) {
                        throw new Exception("document/literal wrapped style allows wrapped element to be only complex type where elemens in sequence, currently not in sequence, troublesome message is: " + message.Name);
                    }

                    var wrapperType = new XmlSchemaComplexTypeWrapper(complexType, Resolver);

                    // Attributes are added before elements, matching the complex-type constructor.
                    wrapperType.GetItems().OfType<XmlSchemaAttribute>().Each(a => AddProperty(new AttributeInfo(a, this)));
                    wrapperType.GetItems().OfType<XmlSchemaElement>().Each(e => AddProperty(new ElementInfo(e, this)));
                }
            } else
                throw new Exception(String.Format("Message {0} part {1} element attribute is empty.", message.Name, part.Name));
        }

        protected SchemaObjectClassInfo(EntityClassNameInfo nameInfo, ParticleType particleType, bool isAbstract, string declarationPath, SchemaObjectClassInfo parent, XmlSchemaObjectCollection items)
            : this(nameInfo, particleType, isAbstract, declarationPath, parent) {
            items.OfType<XmlSchemaAttribute>().Each(a => AddProperty(new AttributeInfo(a, this)));
            items.OfType<XmlSchemaElement>().Each(e => AddProperty(new ElementInfo(e, this)));
        }

        /// <summary>
        /// The chain is loaded with no container, so every level's NestContainer ends up null, and
        /// only the returned class then gets the owner.
        /// </summary>
        public static ClassInfo Load(XmlSchemaComplexType complexType, SchemaObjectClassInfo owner, ISchemaObjectResolver resolver, string anonymousClassTypeName = "") {
            XmlSchemaComplexTypeWrapper wrapper = new XmlSchemaComplexTypeWrapper(complexType, resolver);
            ClassInfo result = Load(wrapper, null, anonymousClassTypeName);
            result.NestContainer = owner;
            return result;
        }

        public static SchemaObjectClassInfo Load(Message message) {
            // The class is named after the message within its port's target namespace.
            return new SchemaObjectClassInfo(new MessageClassNameInfo(new XmlQualifiedName(message.Name, message.Operation.Port.TargetNamespace.Namespace), message.Resolver), message);
        }

        public static SchemaObjectClassInfo Load(Header header) {
            return new SchemaObjectClassInfo(new HeaderClassNameInfo(new XmlQualifiedName(header.Name, header.Operation.Port.TargetNamespace.Namespace), header.Resolver), header);
        }

        /// <summary>
        /// Builds a class with no properties and a sequence particle, placed at the wrapper's
        /// element path under owner.
        /// </summary>
        private static ClassInfo Empty(EntityClassNameInfo nameInfo, XmlSchemaComplexTypeWrapper wrapper, SchemaObjectClassInfo owner, bool typeAttributesNotInteresting) {
            return new SchemaObjectClassInfo(nameInfo, ParticleType.Sequence, false, wrapper.GetElementPath(), owner, new XmlSchemaObjectCollection());

        }

        /// <summary>
        /// Array types are rejected with a NonGeneratableTypeException carrying its HANDLEDASARRAY
        /// code.
        /// </summary>
        public static ClassInfo Load(XmlSchemaComplexTypeWrapper wrapper, SchemaObjectClassInfo owner, string anonymousClassTypeName = "") {
            if (wrapper.IsArray)
                throw new NonGeneratableTypeException(NonGeneratableTypeException.HANDLEDASARRAY);

            ClassInfo info = null;

            do {
                EntityClassNameInfo entityNameInfo = EntityClassNameInfo.Create(wrapper, anonymousClassTypeName);
                // Simple content without attributes becomes a simple-type class named by the
                // entity name. Simple content with attributes becomes a class whose base simple
                // type is added as one more property after its items.
                if (wrapper.ComplexType.ContentModel is XmlSchemaSimpleContent && !wrapper.ComplexType.IsSimpleContentWithAttributes()) {
                    info = SimpleTypeClassInfo.Load(wrapper.ComplexType, entityNameInfo.Resolver, entityNameInfo.Name);
                } else {
                    var particleType = XmlSchemaComplexTypeWrapper.GetParticleType(wrapper.ComplexType, wrapper.Resolver);
                    // The class from the previous iteration is passed as parent. For T extending B
                    // extending A, classes are built for T, then B, then A, giving T.Extension = B
                    // and B.Extension = A.
                    info = new SchemaObjectClassInfo(entityNameInfo, particleType, wrapper.IsAbstract, wrapper.GetElementPath(), (SchemaObjectClassInfo)info, wrapper.GetItems());
                    if (wrapper.ComplexType.IsSimpleContentWithAttributes())
                        ((SchemaObjectClassInfo)info).AddProperty(new SimpleContentInfo((XmlSchemaSimpleType)wrapper.ComplexType.BaseXmlSchemaType, (SchemaObjectClassInfo)info));
                }
                // Becomes null once the chain has no further extension base, which ends the loop.
                wrapper = wrapper.GetExtensionType();
                info.NestContainer = owner;
            } while (wrapper != null);

            // A single level is returned as it is; otherwise walking Parent from the last class
            // reaches the first one built, which is T in the example above.
            if (info.Parent == null) return info;
            var root = info;
            do {
                root = root.Parent;
            } while (root.Parent != null);

            return root;
        }

        private void AddProperty(InfoBase elementProperty) {
            _properties.Add(elementProperty);
        }



        /// <summary>
        /// Both getters filter the nested classes by kind into a new list.
        /// </summary>
        public List<SimpleTypeClassInfo> GetSimpleTypeAnonymousClasses() {
            return anonymousClasses.OfType<SimpleTypeClassInfo>().ToList();
        }

        public List<SchemaObjectClassInfo> GetAnonymousClasses() {
            return anonymousClasses.OfType<SchemaObjectClassInfo>().ToList();
        }

        /// <summary>
        /// Takes over the class by setting its NestContainer, so GetFullParentPath will include
        /// this class.
        /// </summary>
        public void AddAnonymousClass(ClassInfo clazz) {
            clazz.NestContainer = this;
            anonymousClasses.Add(clazz);
        }

        public void AddGloballyUniqueAnonymousClass(SchemaObjectClassInfo clazz) {
            clazz.NestContainer = this;
            globalAnonymousClasses.Add(clazz);
        }

        /// <summary>
        /// Prepends each container's name, so a class Line nested in Item nested in Order gives
        /// Order.Item.Line. InfoBase uses this to qualify anonymous property types.
        /// </summary>
        public string GetFullParentPath() {
            string path = NameInfo.Name;
            var parent = NestContainer;
            do {
                if (parent != null) {
                    path = parent.NameInfo.Name + "." + path;
                    parent = parent.NestContainer;
                }
            } while (parent != null);
            return path;
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<SchemaObjectClassInfo> GetGloballyUniqueAnonymousClasses() {
            return globalAnonymousClasses;
        }

        public override ClassWriter CreateWriter(string rootPath, string serializersRootPath, CodeBuilderForm form) {
            return new ComplexTypeClassWriter(this, rootPath, serializersRootPath, form);
        }

        /// <summary>
        /// A new resolver is created on each read.
        /// </summary>
        public override IFileNameResolver FileResolver {
            get {
                return new ClassInfoFileNameResolver();
            }
        }
    }
}
