/*
 * Wraps one XSD element as metadata for a generated property. It works out the element's property
 * name, CLR type name, array shape, requiredness and attachment kind. The constructor replaces ref
 * elements with their global declaration and validates it. It then computes FullName and registers
 * any inline (anonymous) types with the owner as extra classes. Arrays come in two forms: a
 * wrapper complex type whose single item element is read through XmlSchemaArrayItemTypeWrapper, or
 * a repeated element (maxOccurs above 1) that acts as its own item. The item is wrapped in a
 * nested ElementInfo with the same owner. Most answers are cached in private fields after the
 * first computation.
 */
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Utils;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;

namespace Xtee.CodeDom.MetaInfo
{
    public class ElementInfo : InfoBase
    {
        private bool? _isAnonymous;
        /// <summary>
        /// May already be set by the constructor for ref elements, before the shared global element
        /// is touched by other references.
        /// </summary>
        private bool? _isSpecialArray;
        private ElementInfo _arrayItemElementInfo;
        private string _arrayFullTypeName;
        private XmlSchema _schema;
        private string _elementPath;
        private TypeInfo _elementTypeInfo;
        private OccurenceInfo _occurenceInfo;
        /// <summary>
        /// Remembers that the element carries no attachment, so the checks in AttachmentInfo run
        /// only once per element.
        /// </summary>
        private bool _noAttachments;
        private AttachmentInfo _attachmentInfo;
        private string _name;
        private string _fullName;

        public override bool IsAnonymous
        {
            get
            {
                // Inline simple types and inline non-array complex types are anonymous. An inline
                // array type is anonymous only when its item element is itself anonymous.
                if (Element.IsAnonymous())
                {
                    if (Element.IsSimpleType())
                    {
                        return (_isAnonymous = true) ?? default(bool);
                    }
                    if (Element.IsComplexType() && Element.ElementSchemaType != null && Element.ElementSchemaType.IsArray())
                    {
                        if (Element.SchemaType.IsArray() && IsArrayElementAnonymous((XmlSchemaComplexType)Element.SchemaType, Resolver))
                        {
                            return (_isAnonymous = true) ?? default(bool);
                        }
                        return (_isAnonymous = false) ?? default(bool);
                    }
                    if (Element.IsComplexType())
                    {
                        return (_isAnonymous = true) ?? default(bool);
                    }
                }
                else if (Element.ElementSchemaType.IsArray() && IsArrayElementAnonymous((XmlSchemaComplexType)Element.ElementSchemaType, Resolver))
                {
                    // A named array type still counts as anonymous when its item element declares
                    // its type inline.
                    return (_isAnonymous = true) ?? default(bool);
                }

                return (_isAnonymous = false) ?? default(bool);
            }
        }

        public override bool IsNullable
        {
            get
            {
                return Element.IsNillable;
            }
        }

        public override bool IsArray
        {
            get
            {
                // True both for wrapper arrays and for repeated elements, which return themselves
                // as their item. For SOAP-encoded arrays this throws through
                // GetArrayItemElementInfo.
                return ArrayItemElementInfo != null;
            }
        }

        public override bool IsRequired
        {
            get
            {
                // For example, minOccurs 1 with nillable true gives false; minOccurs 1 with
                // nillable false gives true.
                if (OccurenceInfo.MinOccurs == 0) return false;
                return !IsNullable;
            }
        }

        public bool IsSpecialArray
        {
            get
            {
                // Computed from Element on first access unless the constructor already stored it.
                return _isSpecialArray ?? (_isSpecialArray = GetIsSpecialArray(Element)) ?? default(bool);
            }
        }

        public ElementInfo ArrayItemElementInfo
        {
            get
            {
                // The item wrapper is built from the element's type each time the cached value is
                // null.
                return _arrayItemElementInfo ?? (_arrayItemElementInfo = GetArrayItemElementInfo());
            }
        }

        public string ArrayFullTypeName
        {
            get
            {
                if (_arrayFullTypeName != null)
                    return _arrayFullTypeName;

                // Non-arrays cache an empty string rather than null, so later calls return at the
                // first check.
                if (!IsArray)
                    return _arrayFullTypeName = "";

                // Prefers the item's system-equivalent type name when one exists. For example, an
                // item type name of Foo gives System.Collections.Generic.List<Foo>.
                return _arrayFullTypeName
                       ?? (_arrayFullTypeName = string.Format("System.Collections.Generic.List<{0}>",
                               (!string.IsNullOrEmpty(ArrayItemElementInfo.SystemEquivalentFullTypeName)
                                    ? ArrayItemElementInfo.SystemEquivalentFullTypeName
                                    : ArrayItemElementInfo.FullTypeName)));
                
            }
        }

        public XmlSchemaElement Element { get; set; }

        public XmlSchema Schema
        {
            get
            {
                // Walks the Parent chain up from the element itself until it reaches the enclosing
                // XmlSchema.
                return _schema ?? (_schema = GetElementsXmlSchema(Element, Element));
            }
        }

        public override XmlQualifiedName QualifiedName
        {
            get
            {
                // Anonymous elements take their namespace from the containing schema's target
                // namespace.
                return IsAnonymous
                    ? new XmlQualifiedName(Element.QualifiedName.Name, Schema.TargetNamespace)
                    : Element.QualifiedName;
            }
        }

        public override XmlQualifiedName SchemaTypeName
        {
            get
            {
                return Element.SchemaTypeName;
            }
        }

        public override string ElementPath
        {
            get
            {
                return _elementPath ?? (_elementPath = XmlSchemaComplexTypeWrapper.GetElementPath(Element, null, null));
            }
        }

        public override TypeInfo TypeInfo
        {
            get
            {
                // Complex schema types give a ComplexTypeInfo; everything else is cast to a simple
                // type.
                if (_elementTypeInfo != null)
                    return _elementTypeInfo;

                var complexType = Element.ElementSchemaType as XmlSchemaComplexType;

                if (complexType != null)
                    return _elementTypeInfo = new ComplexTypeInfo(FullName, complexType, Owner);

                return _elementTypeInfo = new SimpleTypeInfo(FullName, (XmlSchemaSimpleType)Element.ElementSchemaType, Owner);
            }
        }

        public OccurenceInfo OccurenceInfo
        {
            get
            {
                // Built from MinOccurs only. For ref elements the constructor fixes it early so
                // the reference's own value is kept.
                return _occurenceInfo ?? (_occurenceInfo = new OccurenceInfo(Element.MinOccurs));
            }
        }

        public AttachmentInfo AttachmentInfo
        {
            get
            {
                if (_noAttachments) return null;

                if (_attachmentInfo != null) return _attachmentInfo;

                // WS-I swaRef elements become swaRef attachments.
                if (Element.ElementSchemaType.QualifiedName == new XmlQualifiedName("swaRef", "http://ws-i.org/profiles/basic/1.1/xsd"))
                {
                    return _attachmentInfo = new SwaRefAttachmentInfo();
                }

                // base64Binary counts as an MTOM attachment only when it also carries an xmime
                // expectedContentTypes attribute, whose value is passed on.
                if (Element.ElementSchemaType.QualifiedName == new XmlQualifiedName("base64Binary", "http://www.w3.org/2001/XMLSchema") && Element.UnhandledAttributes != null)
                {
                    XmlAttribute attribute = Element.UnhandledAttributes.ToList().FirstOrDefault((x => x.LocalName == "expectedContentTypes" && x.NamespaceURI == "http://www.w3.org/2005/05/xmlmime"));

                    if (attribute != null)
                    {
                        return _attachmentInfo = new MtomAttachmentInfo(attribute.Value);
                    }
                }

                _noAttachments = true;
                return null;
            }
        }

        public override string Name
        {
            get
            {
                if (_name != null) return _name;

                // The comparison on the next line re-enters this getter, which then returns _name,
                // so the owner-name clash check does not recurse.
                _name = Element.QualifiedName.Name.Pascalize();
                // Keeps the property name distinct from the owner class name by appending 0, e.g.
                // Foo becomes Foo0.
                if (Owner != null && Owner.NameInfo.Name == Name)
                    _name = _name + "0";

                return _name;
            }
        }

        /// <summary>
        /// Resolves the CLR type name of the property. Inline types get names built from element
        /// names plus "Type". Arrays resolve to their item type, and attachments or arrays of
        /// attachments to MultipartFile. Everything else maps built-in XSD types to CLR types and
        /// schema types to generated entity class names.
        /// </summary>
        public sealed override string FullName
        {
            get
            {
                if (_fullName != null) return _fullName;

                // The anonymous branch skips elements whose own type is an array; those go to the
                // else branch.
                if (Element.IsAnonymous() && !Element.IsArray())
                {
                    if (Element.IsSimpleType())
                    {
                        return _fullName = TryToResolveAnonymousTypeName(Element);
                    }

                    if (Element.IsComplexType())
                    {
                        if (Element.SchemaType.IsArray())
                        {
                            var arrayWrapper = new XmlSchemaArrayItemTypeWrapper((XmlSchemaComplexType)Element.SchemaType, Resolver);

                            // Reading the item info builds a nested ElementInfo for the array
                            // item, whose own constructor computes the item's FullName.
                            if (ArrayItemElementInfo?.AttachmentInfo != null)
                            {
                                return _fullName = typeof(MultipartFile).FullName;
                            }

                            XmlSchemaElement arrayElement = arrayWrapper.GetArrayElement();
                            XmlQualifiedName arrayItemElementTypeName = arrayElement.SchemaTypeName;

                            // A named item type resolves like any named type: built-in XSD types
                            // map to CLR types, other types to entity class names.
                            if (!arrayItemElementTypeName.IsEmpty)
                            {
                                string typeName = new EntityClassNameInfo(arrayItemElementTypeName, false, Resolver).GlobalName;

                                if (arrayItemElementTypeName.HasBuiltInType())
                                {
                                    typeName = TypeMappings.GetXsdType(arrayItemElementTypeName.Name, arrayItemElementTypeName.Namespace).FullName;
                                }

                                return _fullName = typeName;
                            }
                            
                            // An inline item type is named after the outer element, e.g. an
                            // element orders gives the pascalized orders followed by Type.
                            return Element.Name.Pascalize() + "Type";
                        }

                        return TryToResolveAnonymousTypeName(Element);
                    }
                }
                else
                {
                    // Named array types resolve to the item type rather than to a list type;
                    // ArrayFullTypeName adds the list around it.
                    if (Element.ElementSchemaType != null && Element.ElementSchemaType is XmlSchemaComplexType &&
                        Element.ElementSchemaType.IsArray())
                    {
                        if (ArrayItemElementInfo?.AttachmentInfo != null)
                        {
                            return _fullName = typeof(MultipartFile).FullName;
                        }

                        XmlSchemaElement arrayElement = new XmlSchemaArrayItemTypeWrapper(
                            (XmlSchemaComplexType) Element.ElementSchemaType, Owner.Resolver).GetArrayElement();

                        // An inline item type inside a named array type is named through
                        // TryToResolveAnonymousTypeName.
                        if (arrayElement.IsAnonymous())
                        {
                            return _fullName = TryToResolveAnonymousTypeName(arrayElement);
                        }

                        if (arrayElement.SchemaTypeName.HasBuiltInType())
                            return TypeMappings.GetXsdType(arrayElement.SchemaTypeName.Name, arrayElement.SchemaTypeName.Namespace).FullName;

                        return new EntityClassNameInfo(arrayElement.SchemaTypeName, false, Resolver).GlobalName;

                    }

                    // A single swaRef or MTOM element is also exposed as MultipartFile.
                    if (AttachmentInfo != null)
                    {
                        return _fullName = typeof(MultipartFile).FullName;
                    }
                }

                // Fallback for plain named types; the built-in check comes first so that XSD types
                // never resolve to entity class names.
                if (Element.SchemaTypeName.HasBuiltInType())
                {
                    return _fullName = TypeMappings.GetXsdType(Element.SchemaTypeName.Name, Element.SchemaTypeName.Namespace).FullName;
                }
                
                return _fullName = new EntityClassNameInfo(Element.SchemaTypeName, false, Resolver).GlobalName;
            }
        }

        /// <summary>
        /// Returns the element that describes one array item, the element itself for repeated
        /// elements, or null when the element is not an array.
        /// </summary>
        public ElementInfo GetArrayItemElementInfo()
        {
            // SOAP-encoded arrays are rejected before any other check, so IsArray and FullName
            // throw for them too.
            if (Element.IsComplexType() && Element.ElementSchemaType != null && Element.ElementSchemaType.IsSoapEncArray())
                throw new NonGeneratableTypeException("SOAP-ENC:ARRAY not supported in document/literal style.");

            // A repeated element is its own item, so IsArray is true and ArrayFullTypeName lists
            // its own type.
            if (IsSpecialArray)
                return this;

            if (Element.IsAnonymous())
            {
                // Inline array types: the item element is read from the wrapper and wrapped with
                // the same owner.
                if (Element.IsComplexType() && Element.SchemaType.IsArray())
                {
                    var xmlSchemaElement = new XmlSchemaArrayItemTypeWrapper((XmlSchemaComplexType)Element.ElementSchemaType, Resolver).GetArrayElement();
                    return new ElementInfo(xmlSchemaElement, Owner);
                }
            }
            else if (Element.ElementSchemaType != null && Element.ElementSchemaType is XmlSchemaComplexType && Element.ElementSchemaType.IsArray())
            {
                // Named array types are unwrapped the same way.
                var xmlSchemaElement = new XmlSchemaArrayItemTypeWrapper((XmlSchemaComplexType)Element.ElementSchemaType, Resolver).GetArrayElement();
                return new ElementInfo(xmlSchemaElement, Owner);
            }

            return null;
        }

        public static bool GetIsSpecialArray(XmlSchemaElement element)
        {
            // For example, maxOccurs 5 on an ordinary element gives true, while the same value on
            // the item element inside an array wrapper gives false.
            return element.MaxOccurs > 1 && !element.IsArrayItemElement();
        }

        public ElementInfo(XmlSchemaElement element, SchemaObjectClassInfo owner)
            : base(owner)
        {
            // A ref element is replaced by its global declaration, so every later check sees the
            // referenced type.
            if (!element.RefName.IsEmpty)
            {
                // The occurrence limits belong to the reference, not to the global declaration, so
                // they are read before the swap.
                decimal minOccurs = element.MinOccurs; // save minOccurs attribute
                decimal maxOccurs = element.MaxOccurs; // save maxOccurs attribute

                // The resolved global element replaces the local parameter from here on.
                element = element.RefName.ToSchemaElement(owner.Resolver);

                // Writes the reference's limits onto the global element so checks that read
                // Element.MinOccurs and MaxOccurs see them.
                element.MinOccurs = minOccurs; // put minOccurs attribute
                element.MaxOccurs = maxOccurs; // put maxOccurs attribute

                // Other references to the same global element put their own values there, so
                // this reference keeps its occurrence now.
                _occurenceInfo = new OccurenceInfo(minOccurs);
                // Fixed now for the same reason as the occurrence info above.
                _isSpecialArray = GetIsSpecialArray(element);
            }

            // Element must be assigned before FullName below, because FullName reads it.
            Validate(element);
            this.Element = element;

            // Every element must resolve to a non-empty type name; otherwise construction fails.
            if (string.IsNullOrEmpty(FullName))
                throw new System.ArgumentNullException("FullName");

            // Array item elements are skipped here; the array element registers their inline types
            // through AddArrayAnonymousClass.
            if (!element.IsArrayItemElement())
                AddAnonymousClasses(element, this.Owner, FullName);

        }

        private bool IsArrayElementAnonymous(XmlSchemaComplexType complexType, ISchemaObjectResolver resolver)
        {
            var wrapper = new XmlSchemaArrayItemTypeWrapper(complexType, resolver);
            return wrapper.GetArrayElement().IsAnonymous();
        }

        private void AddAnonymousClasses(XmlSchemaElement element, SchemaObjectClassInfo owner, string propFullTypeName)
        {
            // Each inline type becomes a class registered on the owner, named with the property's
            // type name so the property and the class agree.
            if (element.IsAnonymous())
            {
                if (element.IsSimpleType())
                    owner.AddAnonymousClass(SimpleTypeClassInfo.Load(element.SchemaType, owner.Resolver, propFullTypeName));

                if (element.IsComplexType())
                {
                    // Inline arrays register only their item's inline type; the wrapper itself
                    // gets no class.
                    if (element.SchemaType.IsArray())
                        AddArrayAnonymousClass((XmlSchemaComplexType)element.SchemaType, owner, propFullTypeName);
                    else
                    {
                        var schemaType = new XmlSchemaComplexTypeWrapper((XmlSchemaComplexType)element.SchemaType, owner.Resolver);
                        var anonymousClassInfo = SchemaObjectClassInfo.Load(schemaType, owner, propFullTypeName);
                        owner.AddAnonymousClass(anonymousClassInfo);
                    }
                }
            }
            else if (element.ElementSchemaType.IsArray())
                AddArrayAnonymousClass((XmlSchemaComplexType)element.ElementSchemaType, owner, propFullTypeName);
        }

        private void Validate(XmlSchemaElement element)
        {
            // An anonymous element whose type resolved to xs:anyType is rejected.
            if (element.ElementSchemaType != null && element.IsAnonymous() &&
                element.ElementSchemaType.QualifiedName == new XmlQualifiedName("anyType", "http://www.w3.org/2001/XMLSchema"))
            {
                throw new System.Exception("Element : [" + element.Name + "] has type definition missing! ");
            }
        }

        private void AddArrayAnonymousClass(XmlSchemaComplexType complexType, SchemaObjectClassInfo owner, string propFullTypeName)
        {
            var arrayWrapper = new XmlSchemaArrayItemTypeWrapper(complexType, Resolver);

            // Named item types need no extra class; only inline item types are registered.
            if (arrayWrapper.GetArrayElement().IsAnonymous())
            {
                XmlSchemaType itemSchemaType = arrayWrapper.GetArrayElement().SchemaType;

                // Inline complex item types become schema object classes and inline simple item
                // types become simple type classes, both owned by the array's owner.
                if (itemSchemaType is XmlSchemaComplexType)
                    owner.AddAnonymousClass(SchemaObjectClassInfo.Load((XmlSchemaComplexType)itemSchemaType, owner, owner.Resolver, propFullTypeName));
                if (itemSchemaType is XmlSchemaSimpleType)
                    owner.AddAnonymousClass(SimpleTypeClassInfo.Load(itemSchemaType, owner.Resolver, propFullTypeName));
            }
        }

        private bool IsAnonymousArrayItem(XmlSchemaElement element)
        {
            if (element.IsAnonymous())
            {
                // Element, then its particle group, then the enclosing complex type: the check
                // asks whether that complex type is an array wrapper.
                var complexType = element.Parent?.Parent as XmlSchemaComplexType;
                if (complexType != null)
                    return complexType.IsArray();
            }

            return false;
        }

        private string TryToResolveAnonymousTypeName(XmlSchemaElement el)
        {
            if (IsAnonymousArrayItem(el))
            {
                // Three levels up from the item is the element that declares the array, whose name
                // gives the type name.
                XmlSchemaElement parentElement = el.Parent?.Parent?.Parent as XmlSchemaElement;
                if (!string.IsNullOrEmpty(parentElement?.Name))
                    return parentElement.Name.Pascalize() + "Type";
            }

            // Also used when the outer element has no name.
            return el.Name.Pascalize() + "Type";
        }

        public bool IsXroadSpecific
        {
            get
            {
                // Exact namespace match only; elements in other namespaces are never X-Road
                // specific.
                return Element.QualifiedName.Namespace == "http://x-road.eu/xsd/xroad.xsd";
            }
        }

        private XmlSchema GetElementsXmlSchema(XmlSchemaElement xmlSchemaElement, XmlSchemaObject xmlSchemaObject)
        {
            // Recursion ends at the first XmlSchema ancestor.
            var schema = xmlSchemaObject as XmlSchema;

            if (schema != null)
            {
                return schema;
            }

            // Reaching the root without an XmlSchema means the element is not attached to a
            // schema, so lookup fails with the element's name and namespace.
            if (xmlSchemaObject.Parent == null)
            {
                throw new System.Exception("Unable to locate elements " + xmlSchemaElement.Name + "(" + xmlSchemaElement.QualifiedName?.Namespace + ") schema");
            }

            return GetElementsXmlSchema(xmlSchemaElement, xmlSchemaObject.Parent);
        }
    }
}
