/*
 * Helpers for reading WSDL descriptions and their XML schemas. They find extension elements, check
 * namespaces, classify schema types as arrays or as types that get generated code, and collect
 * SOAP header bindings, either directly or from a MIME multipart/related binding.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml.Schema;
using System.Xml;
using System.Web.Services.Protocols;

namespace Xtee.Core
{
  public static class ServiceDescriptionExtensions
  {
    /// <summary>
    /// Returns the first extension element with this local name in the namespace compared below, or
    /// null.
    /// </summary>
    public static XmlLinkedNode GetXteeExtensionElement(this ServiceDescriptionFormatExtensionCollection from, string name)
    {
      foreach(var ext in from.OfType<XmlLinkedNode>())
      {
        if (ext.LocalName == name && ext.NamespaceURI == "http://x-road.eu/xsd/xroad.xsd") return ext;
      }
      return null;
    }

    public static void EnsureInTargetNamespace(this ServiceDescription description, XmlQualifiedName referenced, string what, string @in, string name)
    {
      // Only the namespace is compared, not the local name.
      if (referenced.Namespace != description.TargetNamespace) throw new Services.Description.ServiceDescriptionException("{0} referenced from {1} '{2}' should be in wsdl target namespace", what, @in, name);
    }

    public static bool IsSoapEncArray(this XmlSchemaObject type)
    {
      if (type is XmlSchemaComplexType)
      {
        var complexType = type as XmlSchemaComplexType;
        if (complexType.ContentModel != null)
        {
          if (complexType.ContentModel.Content is XmlSchemaComplexContentRestriction)
          {
            // TrimEnd lets the encoding namespace match with or without its trailing slash.
            if (((XmlSchemaComplexContentRestriction)complexType.ContentModel.Content).BaseTypeName.Namespace.TrimEnd('/') == "http://schemas.xmlsoap.org/soap/encoding"
              && ((XmlSchemaComplexContentRestriction)complexType.ContentModel.Content).BaseTypeName.Name == "Array")
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    public static bool IsArray(this XmlSchemaObject type)
    {
      // An element is judged by its ElementSchemaType, which is filled only once the schema set
      // has been compiled.
      var complexType = type is XmlSchemaElement ? (type as XmlSchemaElement).ElementSchemaType as XmlSchemaComplexType : type as XmlSchemaComplexType;
      if (complexType != null)
      {
        var contentType = complexType.ContentTypeParticle as XmlSchemaSequence;
        // A sequence with exactly one element whose maxOccurs or minOccurs exceeds one, e.g.
        // maxOccurs unbounded, counts as an array. A sequence of two elements never does.
        if (contentType != null && contentType.Items.Count == 1)
        {
          var element = contentType.Items[0] as XmlSchemaElement;
          if(element != null && (element.MaxOccurs > 1 || element.MinOccurs > 1)) 
            return true;
        }
      }
      return false;
    }

    public static bool CanGenerateCode(this XmlSchemaObject obj)
    {
      // Complex types that are arrays, and anything that is not a type, such as an element, get no
      // generated code.
      if (obj is XmlSchemaComplexType && !obj.IsArray())
      {
        return true;
      }
      else if (obj is XmlSchemaSimpleType)
      {
        return true;
      }
      return false;
    }

    public static List<SoapHeaderBinding> GetHeaderBindings(this ServiceDescriptionFormatExtensionCollection collection, XmlQualifiedName targetNameSpace)
    {
      // Without any multipart/related binding, the collection's ordinary SOAP header bindings are
      // returned.
      var multipartRelatedBindings = collection.OfType<MimeMultipartRelatedBinding>().ToList();

      if (multipartRelatedBindings.Any() )
      {
          // More than one multipart/related binding throws. With exactly one, headers come from
          // the header elements of its first MIME part, and a binding with no parts makes First
          // throw.
          if (multipartRelatedBindings.Count > 1) throw new Exception("Expected only one multipartRelated binding.");
          MimeMultipartRelatedBinding firstMultipartRelatedBinding = multipartRelatedBindings.First();
          MimePart firstMimePart = firstMultipartRelatedBinding.Parts.Cast<MimePart>().First();
          var headerExtensions = firstMimePart.Extensions.OfType<XmlElement>().Where(x => x.LocalName == "header");
          return
            headerExtensions
            .Select(x =>
            {
              var header = new SoapHeaderBinding();
              // The local name of the message attribute is taken, e.g. "tns:header" or "header"
              // gives "header"; a prefix is ignored and the given namespace is used instead. A
              // missing message or part attribute makes First throw.
              header.Message = new XmlQualifiedName(x.Attributes.OfType<XmlAttribute>().First(attribute => attribute.LocalName == "message").Value.Split(':').Last(), targetNameSpace.Namespace);
              header.Part = x.Attributes.OfType<XmlAttribute>().First(attribute => attribute.LocalName == "part").Value;
              // Headers found this way are always marked literal.
              header.Use = SoapBindingUse.Literal;
              return header;
            })
            .ToList();
      }
      else
        return collection.OfType<SoapHeaderBinding>().ToList();
    }
  }
}
