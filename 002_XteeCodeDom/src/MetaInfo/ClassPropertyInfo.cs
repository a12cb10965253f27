/*
 * Builds the metadata for one generated class property from an XML schema element, as read from
 * the compiled schema. The static Load resolves a ref element to its target and rejects elements
 * that have no type. It then classifies the type as user-defined, anonymous or abstract and works
 * out the CLR type name. Any inline type the element declares is registered on the owner as an
 * anonymous class before the instance is constructed. Most helpers branch the same way: named type
 * or inline type, then simple or complex, with SOAP-encoded arrays reached through their item
 * element via XmlSchemaArrayItemTypeWrapper.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.CodeDom.Wrapper;

namespace Xtee.CodeDom.MetaInfo
{
    /// <summary>
    /// Represents element (property) of entity class
    /// </summary>
    public class ClassPropertyInfo
    {
        /// <summary>
        /// Computed once in the constructor with null extra arguments and handed back unchanged by
        /// GetElementPath().
        /// </summary>
        readonly string elementPath;

        public ClassPropertyInfo(
            bool isUserDefined, bool isAnonymous, bool isAbstract, 
            string fullTypeName, XmlSchemaElement element, OccurenceInfo occurence, SchemaObjectClassInfo owner)
        {
            // Only the type name is checked here; element is dereferenced just below, so a null
            // element fails with a NullReferenceException instead.
            if ( string.IsNullOrEmpty(fullTypeName) )
            {
                throw new ArgumentNullException("fullTypeName");
            }

            IsUserDefined = isUserDefined;
            IsAnonymous = isAnonymous;
            
            QualifiedName = element.QualifiedName;
            SchemaTypeName = element.SchemaTypeName;

            Clazz = owner;

            elementPath = XmlSchemaComplexTypeWrapper.GetElementPath(element, null, null);
            
            // TypeInfo gets the owner and the occurrence data (minOccurs, nillability, array item
            // info), not just the name, so it can describe arrays and optional values.
            TypeInfo = new TypeInfo(fullTypeName, isUserDefined, isAnonymous, isAbstract, Clazz, occurence);

            PropertyName = element.QualifiedName.Name.Pascalize();

            // C# does not allow a member to share its enclosing type's name, so when both would be
            // "Order" the property becomes "Order0".
            if ( Clazz != null && Clazz.NameInfo.Name == PropertyName )
            {
                PropertyName = PropertyName + "0";
            }
        }

        /// <summary>
        /// Name of class property
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Element qualified name
        /// </summary>
        public XmlQualifiedName QualifiedName { get; set; }
        
        /// <summary>
        /// Meta information about property type
        /// </summary>
        public TypeInfo TypeInfo { get; private set; }

        /// <summary>
        /// Determines whether the type of property is generated on the fly
        /// </summary>
        public bool IsAnonymous { get; private set; }

        /// <summary>
        /// Determines whether the type of property is user defined
        /// </summary>
        public bool IsUserDefined { get; private set; }

        /// <summary>
        /// Owner class
        /// </summary>
        public SchemaObjectClassInfo Clazz { get; private set; }

        /// <summary>
        /// Name of the schema type
        /// </summary>
        public XmlQualifiedName SchemaTypeName { get; private set; }

        /// <summary>
        /// owner must be non-null, since its Resolver is used for ref resolution, classification
        /// and naming. Loading has a side effect: inline types of the element are added to owner as
        /// anonymous classes.
        /// </summary>
        public static ClassPropertyInfo Load(XmlSchemaElement element, SchemaObjectClassInfo owner, bool typeAttributesNotInteresting)
        {
            // A ref element carries no type of its own, so it is swapped for the global element it
            // points to before anything else reads its type. Its minOccurs belongs to the
            // reference, so it is kept first.
            var minOccurs = element.MinOccurs;
            if(!element.RefName.IsEmpty)
            {
                element = element.RefName.ToSchemaElement(owner.Resolver);
            }
            // Runs after ref resolution, so the referenced global element is the one checked for a
            // missing type.
            Validate(element);
            
            var isItemUdf = IsPropertyUdf(element, owner.Resolver);
            var isAnonymous = IsPropertyAnonymous(element, owner.Resolver);

            var isAbstract = IsAbstract(element);
            var fullPropertyTypeName = GetPropertyFullName(element, owner.Resolver);

            // Array item information and the anonymous classes both come from the resolved
            // element. The anonymous class is registered under the same name GetPropertyFullName
            // returned, so the property's type refers to it.
            var arrayItemTypeInfo = ArrayItemTypeInfo.GetArrayItemTypeInfo(element, owner);
            AddAnonymousClasses(element, owner, fullPropertyTypeName, typeAttributesNotInteresting);

            // The occurrence uses minOccurs captured from the reference but nillability from the
            // resolved element.
            return new ClassPropertyInfo(
                isItemUdf, isAnonymous, isAbstract,
                fullPropertyTypeName, element,
                new OccurenceInfo(
                    minOccurs,
                    element.IsNillable,
                    arrayItemTypeInfo,
                    ArrayItemTypeInfo.IsSpecialArray(element)),
                owner);
        }

        /// <summary>
        /// Follows the same branches as IsPropertyAnonymous, so a class is added exactly where that
        /// method reports an anonymous type. Elements with a named type add nothing.
        /// </summary>
        private static void AddAnonymousClasses(XmlSchemaElement element, SchemaObjectClassInfo owner, string propFullTypeName, bool typeAttributesNotInteresting)
        {
            if ( element.SchemaTypeName.IsEmpty )
            {
                if ( element.IsSimpleType() )
                {
                    owner.AddAnonymousClass(
                        SimpleTypeClassInfo.Load(element.SchemaType, owner.Resolver, propFullTypeName));
                }

                if ( element.IsComplexType() )
                {
                    if ( element.SchemaType.IsSoapEncArray() )
                    {
                        var wrapper = new XmlSchemaArrayItemTypeWrapper(
                            (XmlSchemaComplexType) element.SchemaType, owner.Resolver);

                        // Only an inline item type produces a class; an array whose item element
                        // names its type adds nothing here.
                        if ( wrapper.GetArrayElement().SchemaTypeName.IsEmpty )
                        {
                            var arrayItemType = wrapper.GetArrayElement().SchemaType;

                            //  for ex. resource deleteAzimuth (dc3_20090304_services_1_wsdl.wsdl)
                            if ( arrayItemType is XmlSchemaComplexType )
                            {
                                // Uses the Load overload that takes the raw complex type, whereas
                                // the non-array branch below passes a wrapper; both get
                                // propFullTypeName as the class name.
                                owner.AddAnonymousClass(
                                    SchemaObjectClassInfo.Load(
                                        (XmlSchemaComplexType) arrayItemType,
                                        owner, owner.Resolver, typeAttributesNotInteresting, propFullTypeName));
                            }
                            
                            if ( arrayItemType is XmlSchemaSimpleType )
                            {
                                owner.AddAnonymousClass(
                                    SimpleTypeClassInfo.Load(arrayItemType, owner.Resolver, propFullTypeName));
                            }
                        }
                    }
                    else
                    {
                        var complexType = new XmlSchemaComplexTypeWrapper(
                            (XmlSchemaComplexType) element.SchemaType, owner.Resolver);

                        var clazz = SchemaObjectClassInfo.Load(
                                complexType, owner, typeAttributesNotInteresting, propFullTypeName);

                        owner.AddAnonymousClass(clazz);
                    }
                }
            }
        }

        /// <summary>
        /// True when the element declares its type inline, with one exception. A SOAP-encoded array
        /// whose item element names its type yields false, because its item class is not generated
        /// on the fly. Any element with a named type is false.
        /// </summary>
        public static bool IsPropertyAnonymous(XmlSchemaElement element, ISchemaObjectResolver locator )
        {
            if ( element.SchemaTypeName.IsEmpty )
            {
                if ( element.IsSimpleType() )
                {
                    return true;
                }

                if ( element.IsComplexType() )
                {
                    if ( element.SchemaType.IsSoapEncArray() )
                    {
                        var wrapper = new XmlSchemaArrayItemTypeWrapper(
                            (XmlSchemaComplexType)element.SchemaType, locator);

                        if ( wrapper.GetArrayElement().SchemaTypeName.IsEmpty )
                        { // anonymous soap array } <resource name="findLaw" soapMethodName="findLaw" binding="tns:findLawBinding">
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsPropertyUdf(XmlSchemaElement element, ISchemaObjectResolver locator)
        {
            if ( element.SchemaTypeName.IsEmpty )
            {
                // Tested before the general complex case because an encoded array is itself a
                // complex type; the private overload then inspects the array's content.
                if ( element.IsComplexType() && element.SchemaType.IsSoapEncArray() )
                {
                    return IsPropertyUdf((XmlSchemaComplexType) element.SchemaType, locator);
                }

                if ( element.IsComplexType() )
                {
                    var complexType = (XmlSchemaComplexType) element.SchemaType;
                    
                    // Inline complex types without simple content fall through to the final
                    // return, which is false because their compiled type is not simple.
                    if ( complexType.ContentModel is XmlSchemaSimpleContent )
                    {
                        // {http://schemas.xmlsoap.org/soap/encoding/}Array
                        return IsPropertyUdf(complexType, locator);
                    }
                }
            }
            else
            {
                // It is a complex type array.
                // array property type is xsd:get_legalActResponse1Type_paising
                // it is anonymous
                // element.ElementSchemaType :	{http://schemas.xmlsoap.org/soap/encoding/}Array =	(XmlSchemaComplexType)	#17
                //  QualifiedName :	{http://schemas.xmlsoap.org/soap/encoding/}Array
                // element.SchemaTypeName - bas64ContentFormatType, which is complex type!!!
                if ( element.ElementSchemaType != null && element.IsComplexType() && element.ElementSchemaType.IsSoapEncArray() )
                {
                    // A named type that compiles to a SOAP-encoded array is judged by its item
                    // element, like the inline array above.
                    return IsPropertyUdf((XmlSchemaComplexType) element.ElementSchemaType, locator);
                }
            }
            // Example: an element typed with a schema-defined simple type gives true, while one
            // typed with a built-in name gives false; a null or complex compiled type also gives
            // false.
            return element.ElementSchemaType is XmlSchemaSimpleType && !element.ElementSchemaType.QualifiedName.HasBuiltInType();
        }

        /// <summary>
        /// An inline encoded array takes the abstract flag from its declared type; otherwise the
        /// compiled type decides, and a simple or missing type is never abstract.
        /// </summary>
        public static bool IsAbstract(XmlSchemaElement element)
        {
            if ( element.SchemaTypeName.IsEmpty && element.SchemaType != null && element.SchemaType.IsSoapEncArray() )
            {
                return ((XmlSchemaComplexType) element.SchemaType).IsAbstract;
            }
            return element.ElementSchemaType is XmlSchemaComplexType && ((XmlSchemaComplexType) element.ElementSchemaType).IsAbstract;
        }

        /// <summary>
        /// Handles simple content first, returning whether the extension's or restriction's base
        /// type name is built-in. Any other content is read as an encoded array and judged by its
        /// item element.
        /// </summary>
        private static bool IsPropertyUdf(XmlSchemaComplexType type, ISchemaObjectResolver locator)
        {
            if ( type.ContentModel.Content is XmlSchemaSimpleContentExtension )
            {
                var extension = (XmlSchemaSimpleContentExtension) type.ContentModel.Content;
                return extension.BaseTypeName.HasBuiltInType();
            }

            if ( type.ContentModel.Content is XmlSchemaSimpleContentRestriction )
            {
                var restriction = (XmlSchemaSimpleContentRestriction) type.ContentModel.Content;
                return restriction.BaseTypeName.HasBuiltInType();
            }

            var wrapper = new XmlSchemaArrayItemTypeWrapper(type, locator);

            var arrayElementSchemaTypeName = wrapper.GetArrayElement().SchemaTypeName;
            // A named item counts only when its compiled type is simple and not built-in; a named
            // complex item returns false.
            if ( !arrayElementSchemaTypeName.IsEmpty )
            {
                var itemSchemaType = wrapper.GetArrayElement().ElementSchemaType;

                if ( itemSchemaType is XmlSchemaSimpleType )
                {
                    return !wrapper.GetArrayElement().ElementSchemaType.QualifiedName.HasBuiltInType();
                }
            }
            else if ( wrapper.GetArrayElement().SchemaType is XmlSchemaSimpleType )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Precedence: MIME attachments map to MultipartFile, built-in XSD names map through
        /// TypeMappings, and other named types use the entity class global name. Inline types get
        /// the element's pascalized name plus "Type", so an element pascalized as "Address" yields
        /// "AddressType".
        /// </summary>
        public static string GetPropertyFullName(XmlSchemaElement element, ISchemaObjectResolver resolver)
        {
            if ( element.SchemaTypeName.IsEmpty )
            {
                if ( element.IsSimpleType() )
                {
                    return TryToResolveAnonymousTypeName(element);
                }

                if ( element.IsComplexType() )
                {
                    //  {http://schemas.xmlsoap.org/soap/encoding/}Array
                    if ( element.SchemaType.IsSoapEncArray() )
                    {
                        // element.SchemaType.QualifiedName is 
                        // {http://schemas.xmlsoap.org/soap/encoding/}Array

                        var wrapper = new XmlSchemaArrayItemTypeWrapper(
                            (XmlSchemaComplexType) element.SchemaType, resolver);

                        var arrayElement = wrapper.GetArrayElement();
                        // The attachment check comes before the item type name, so an attachment
                        // item is MultipartFile whatever its declared type.
                        if ( arrayElement.HasToHandleMimeAttachment() )
                        {
                            return typeof(MultipartFile).FullName;
                        }

                        //region BUG fix for document doc_231.wsdl
                        var arrayElementSchemaTypeName = arrayElement.SchemaTypeName;
                        if ( !arrayElementSchemaTypeName.IsEmpty )
                        {
                            // The entity name is computed first and replaced by the mapped CLR
                            // type when the item's type name is built-in.
                            var typeFullName = new EntityClassNameInfo(arrayElementSchemaTypeName, false, resolver).GlobalName;

                            if ( arrayElementSchemaTypeName.HasBuiltInType() )
                            {
                                typeFullName = TypeMappings.GetXsdType(
                                    arrayElementSchemaTypeName.Name, arrayElementSchemaTypeName.Namespace).FullName;
                            }

                            return typeFullName;
                        }
                        // Matches the name AddAnonymousClasses gives the class generated for an
                        // inline item type.
                        return element.Name.Pascalize() + "Type";
                    }
                    return TryToResolveAnonymousTypeName(element);
                }
            }
            else
            {
                // {http://schemas.xmlsoap.org/soap/encoding/}Array
                if ( element.ElementSchemaType != null && element.ElementSchemaType is XmlSchemaComplexType
                     && element.ElementSchemaType.IsSoapEncArray() )
                {
                    var arrayElement = new XmlSchemaArrayItemTypeWrapper(
                        (XmlSchemaComplexType)element.ElementSchemaType, resolver);
                    var arrayItemElement = arrayElement.GetArrayElement();

                    if ( arrayItemElement.HasToHandleMimeAttachment() )
                    {
                        return typeof(MultipartFile).FullName;
                    }

                    // A named array type resolves to the entity global name of its item element's
                    // type name.
                    return new EntityClassNameInfo(arrayItemElement.SchemaTypeName, false, resolver).GlobalName;
                }
                // A non-array element with a named type can still be an attachment, which wins
                // over its declared type.
                if ( element.HasToHandleMimeAttachment() )
                {
                    return typeof(MultipartFile).FullName;
                }
            }

            // Reached by named, non-array, non-attachment types; the built-in check decides
            // between a framework type and a generated entity.
            if ( element.SchemaTypeName.HasBuiltInType() )
            {
                return TypeMappings.GetXsdType(element.SchemaTypeName.Name, element.SchemaTypeName.Namespace).FullName;
            }
            return new EntityClassNameInfo(element.SchemaTypeName, false, resolver).GlobalName;
        }


        /// <summary>
        /// True when the element's grandparent is a complexContent restriction whose base is the
        /// SOAP encoding Array. TrimEnd lets the encoding namespace match with or without a
        /// trailing slash.
        /// </summary>
        private static bool IsAnonymousSoapArray(XmlSchemaElement element)
        {
            // http://schemas.xmlsoap.org/soap/encoding/Array
            if (element.Parent != null && element.Parent.Parent != null)
            {
                if (element.Parent.Parent is XmlSchemaComplexContentRestriction)
                {
                    var restriction = element.Parent.Parent as XmlSchemaComplexContentRestriction;
                    if (restriction.BaseTypeName.Namespace.TrimEnd('/') == "http://schemas.xmlsoap.org/soap/encoding"
                        && restriction.BaseTypeName.Name == "Array")
                    {
                        // anonymous soap array
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For an element inside an anonymous encoded array, the type is named after the ancestor
        /// five levels up when that ancestor is a named element. In the usual nesting, that
        /// ancestor is the element declaring the array's inline complex type. Otherwise the
        /// element's own name is used.
        /// </summary>
        private static string TryToResolveAnonymousTypeName(XmlSchemaElement el)
        {
            if (IsAnonymousSoapArray(el))
            {
                if (el.Parent != null && el.Parent.Parent != null && 
                    el.Parent.Parent.Parent != null && el.Parent.Parent.Parent.Parent != null &&
                    el.Parent.Parent.Parent.Parent.Parent != null)
                {
                    if (el.Parent.Parent.Parent.Parent.Parent is XmlSchemaElement)
                    {
                        var ancestorElement = el.Parent.Parent.Parent.Parent.Parent as XmlSchemaElement;
                        // An ancestor with no name would give an empty prefix, so the element's
                        // own name is used instead.
                        if (String.IsNullOrEmpty(ancestorElement.Name))
                        {
                            return el.Name.Pascalize() + "Type";
                        }
                        return ancestorElement.Name.Pascalize() + "Type";
                    }
                }
            }

            return el.Name.Pascalize() + "Type";
        }

        /// <summary>
        /// An element with no type attribute whose compiled type is xs:anyType, as in an element
        /// declared with only a name, is rejected. The plain Exception aborts Load for the whole
        /// owner.
        /// </summary>
        private static void Validate(XmlSchemaElement element)
        {
            if (element.ElementSchemaType != null && element.SchemaTypeName.IsEmpty
                && element.ElementSchemaType.QualifiedName == new XmlQualifiedName("anyType", "http://www.w3.org/2001/XMLSchema"))
            {
                throw new Exception("Element : [" + element.Name + "] has type definition missing! ");
            }
        }

        public override string ToString()
        {
            // Diagnostic text, for example "Type-> System.String; PropertyName->Name".
            return "Type-> " + TypeInfo.FullTypeName + "; PropertyName->" + PropertyName;
        }

        /// <summary>
        /// Returns the path captured at construction; later changes to the schema element are not
        /// reflected.
        /// </summary>
        public string GetElementPath()
        {
            return elementPath;
        }
    }
}
