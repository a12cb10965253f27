/*
 * Helps map WSDL and XML Schema objects to the class metadata used for code generation.
 * ToClassInfo picks the kind of class info from the schema object: complex types become entity
 * class info unless the wrapper marks them as arrays, and simple types get simple-type info.
 * Qualified names are resolved to elements, attributes, types and messages through the supplied
 * resolver. Other helpers read a title from annotation markup and classify schema objects as
 * built-in, simple, complex, anonymous or array items.
 */
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Wrapper;
using log4net;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Xtee.Core;

namespace Xtee.CodeDom
{
    public static class XmlSchemaTypeExtensions
    {
        /// <summary>
        /// Namespace URIs for built-in and X-Road related types. Only XMLSCHEMA and SOAPSCHEMA are
        /// compared in this class.
        /// </summary>
        public const string XMLSCHEMA = "http://www.w3.org/2001/XMLSchema";
        public const string SOAPSCHEMA = "http://schemas.xmlsoap.org/soap/encoding";
        public const string XroadIdentifiersSchema = "http://x-road.eu/xsd/identifiers";
        public const string XroadXsdSchema = "http://x-road.eu/xsd/xroad.xsd";
        public const string SwaRefSchema = "http://ws-i.org/profiles/basic/1.1/xsd";
        public const string XmlMimeSchema = "http://www.w3.org/2005/05/xmlmime";

        public static SchemaObjectClassInfo ToClassInfo(this Xtee.Core.Services.Description.Message message)
        {
            return SchemaObjectClassInfo.Load(message);
        }

        public static SchemaObjectClassInfo ToClassInfo(this Xtee.Core.Services.Description.Header header)
        {
            return SchemaObjectClassInfo.Load(header);
        }

        public static ClassInfo ToClassInfo(this XmlSchemaObject obj, ISchemaObjectResolver resolver)
        {
            if (obj.IsSchemaComplexType())
            {
                // The wrapper decides whether the type is an array. An array type gets a
                // NonGeneratableClassInfo carrying the HANDLEDASARRAY message instead of its own
                // class.
                var xmlSchemaComplexTypeWrapper = new XmlSchemaComplexTypeWrapper((XmlSchemaComplexType) obj, resolver);
                
                if (!xmlSchemaComplexTypeWrapper.IsArray)
                {
                    return SchemaObjectClassInfo.Load(xmlSchemaComplexTypeWrapper, null, "");
                }
                return new NonGeneratableClassInfo(NonGeneratableTypeException.HANDLEDASARRAY);
               
            }
            if (obj is XmlSchemaSimpleType)
            {
                return SimpleTypeClassInfo.Load((XmlSchemaSimpleType) obj, resolver, "");
            }
            // Only complex and simple types are supported; any other schema object, such as an
            // element or attribute, throws NotImplementedException.
            throw new NotImplementedException();
        }

        public static bool HasBuiltInType(this XmlQualifiedName qualifiedName)
        {
            // TrimEnd('/') lets a namespace written with a trailing slash match as well. SOAP
            // encoding names count as built-in except Array: soapenc "string" gives true, soapenc
            // "Array" gives false.
            if (qualifiedName.Namespace.TrimEnd('/') == XMLSCHEMA)
                return true;
            if (qualifiedName.Namespace.TrimEnd('/') == SOAPSCHEMA && qualifiedName.Name != "Array")
                return true;
            return false;
        }

        public static bool IsSimpleType(this XmlSchemaElement element)
        {
            // SchemaType covers an inline type definition and ElementSchemaType the type set by
            // schema compilation, so either form is detected.
            return element.SchemaType is XmlSchemaSimpleType || element.ElementSchemaType is XmlSchemaSimpleType;
        }

        public static bool IsComplexType(this XmlSchemaElement element)
        {
            return element.SchemaType is XmlSchemaComplexType || element.ElementSchemaType is XmlSchemaComplexType;
        }

        public static bool IsSchemaComplexType(this XmlSchemaObject obj)
        {
            return obj is XmlSchemaComplexType;
        }

        public static bool IsSchemaElement(this XmlSchemaObject obj)
        {
            return obj is XmlSchemaElement;
        }

        public static bool IsSchemaAttribute(this XmlSchemaObject obj)
        {
            return obj is XmlSchemaAttribute;
        }

        public static XmlSchemaElement ToSchemaElement(this XmlQualifiedName xmlQualifiedName,
            ISchemaObjectResolver resolver)
        {
            return resolver.LocateElementBy(xmlQualifiedName);
        }

        public static XmlSchemaAttribute ToSchemaAttribute(this XmlQualifiedName xmlQualifiedName,
            ISchemaObjectResolver resolver)
        {
            return resolver.LocateAttributeBy(xmlQualifiedName);
        }

        public static XmlSchemaType ToSchemaType(this XmlQualifiedName qualifiedName, ISchemaObjectResolver resolver)
        {
            return resolver.LocateTypeBy(qualifiedName);
        }

        public static Message ToMessage(this XmlQualifiedName qualifiedName, ISchemaObjectResolver resolver)
        {
            return resolver.LocateMessage(qualifiedName);
        }

        /// <summary>
        /// Only the first appinfo block is read; documentation is used only when there is no
        /// appinfo. Of markup nodes with the same name (xrd:title in two languages) the first is
        /// kept.
        /// </summary>
        private static Dictionary<string, string> GetAppinfoList(XmlSchemaAnnotation annot)
        {
            if (annot == null)
                return new Dictionary<string, string>();
            var annotationData = new Dictionary<string, string>();
            foreach (XmlSchemaObject item in annot.Items)
            {
                if (item is XmlSchemaAppInfo)
                {
                    for (int i = 0; i <= ((XmlSchemaAppInfo) item).Markup.Length - 1; i++)
                    {
                        XmlNode node = ((XmlSchemaAppInfo) item).Markup[i];
                        // Keys are markup node names and values their inner text. Plain text
                        // markup has the node name "#text", so only its first text node is kept.
                        if (!annotationData.ContainsKey(node.Name)) annotationData.Add(node.Name, node.InnerText);
                    }                    
                    return annotationData;
                }
            }
            foreach (XmlSchemaObject item in annot.Items)
            {
                if (item is XmlSchemaDocumentation)
                {
                    for (int i = 0; i <= ((XmlSchemaDocumentation) item).Markup.Length - 1; i++)
                    {
                        XmlNode node = ((XmlSchemaDocumentation) item).Markup[i];
                        if (!annotationData.ContainsKey(node.Name)) annotationData.Add(node.Name, node.InnerText);
                    }                    
                    return annotationData;
                }
            }
            return annotationData;
        }

        public static string FindAppInfo(this XmlSchemaAnnotation annot)
        {
            var data = GetAppinfoList(annot);
            foreach (var pair in data)
            {
                // Prefers the xtee:title entry, and otherwise takes the first pair the dictionary
                // enumerates. It returns an empty string when the annotation is null or has no
                // markup.
                if (pair.Key == "xtee:title")
                    return pair.Value.Trim();
            }
            foreach (var pair in data)
            {
                return pair.Value.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// A simple-content extension of a simple type that adds attributes: it is generated as an
        /// entity with the attributes and a Value property for the text, not as a simple type.
        /// </summary>
        public static bool IsSimpleContentWithAttributes(this XmlSchemaComplexType complexType)
        {
            // All three must hold: a simple content model, at least one attribute use, and a
            // simple base type. AttributeUses and BaseXmlSchemaType are filled only after the
            // schema set is compiled.
            return complexType.ContentModel is XmlSchemaSimpleContent && complexType.AttributeUses.Count > 0 && complexType.BaseXmlSchemaType is XmlSchemaSimpleType;
        }

        public static bool IsUserDefined(this XmlSchemaSimpleType xmlSchemaSimpleType)
        {
            // Built-in means the XML Schema or SOAP encoding namespace. An anonymous simple type
            // has an empty qualified name, whose namespace is not built-in, so it counts as
            // user-defined.
            return xmlSchemaSimpleType.QualifiedName.HasBuiltInType() ? false : true;
        }

        public static bool IsAnonymous(this XmlSchemaAttribute attribute, ISchemaObjectResolver resolver)
        {
            // A reference is followed through the resolver to the global attribute, recursively,
            // and that declaration decides. A local attribute is anonymous when it names no type.
            if (!attribute.RefName.IsEmpty)
            {
                return IsAnonymous(attribute.RefName.ToSchemaAttribute(resolver), resolver);
            }
            return attribute.SchemaTypeName.IsEmpty;
        }

        public static bool IsAnonymous(this XmlSchemaElement element)
        {
            // Anonymous here means no named type, whether the type is defined inline or not given
            // at all.
            return element.SchemaTypeName.IsEmpty;
        }

        public static bool IsArrayItemElement(this XmlSchemaElement element)
        {
            // Looks two levels up the schema parent chain and asks that object whether it is an
            // array. With fewer than two ancestors the answer is false.
            if (element.Parent?.Parent != null)
            {
                return element.Parent.Parent.IsArray();
            }
            return false;
        }
    }
}
