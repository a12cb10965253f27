/*
 * Builds in-memory schema elements that the code generator can treat like declared elements: one
 * for a WSDL message part and one for the repeated item of a SOAP-encoded array. Each method
 * resolves the type first and throws if it is missing, then sets the element type and the
 * qualified name.
 */
using System;
using Xtee.CodeDom.Wrapper;
using Xtee.Core;
using Xtee.Core.Services.Description;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.CodeDom
{

    public static class XmlSchemaElementFactory
    {
        public static XmlSchemaElement Create(MessagePart part)
        {
            if(part.Type.IsEmpty)
            {
                throw new Exception("Cannot create element from empty type (MessagePart:" + part.Name + ")");
            }
            var type = part.Type.ToSchemaType(part.Message.Resolver);
            if(type == null)
                throw new Exception(string.Format("Unable to locate ({0}) from schemas.", part.Type));
            // A part becomes a nillable, optional element that occurs at most once, named after
            // the part and qualified with the port's target namespace.
            var element = new XmlSchemaElement
            {
                IsNillable = true, 
                SchemaTypeName = part.Type, 
                MinOccurs = 0, 
                MaxOccurs = 1, 
                Name = part.Name
            };

            element.SetElementType(type);
            element.SetQualifiedName(new XmlQualifiedName(part.Name, part.Message.Operation.Port.TargetNamespace.Namespace));
            return element;
        }
        public static XmlSchemaElement Create(XmlSchemaComplexContentRestriction fromRestriction, ISchemaObjectResolver resolver)
        {
            var arrayType = new ArrayType(fromRestriction);

            var type = arrayType.QualifiedName.ToSchemaType(resolver);
            if (type == null)
                throw new Exception("Could'nt find type [" + arrayType.QualifiedName + "] from schema!");
            // The item element is named "item", is nillable and is unbounded through
            // decimal.MaxValue, while MinOccurs keeps its default of 1. It is qualified with the
            // resolver's target namespace, not the namespace of the item type.
            var element = new XmlSchemaElement
                          {
                              IsNillable = true, 
                              SchemaTypeName = arrayType.QualifiedName,
                              MaxOccurs = decimal.MaxValue,
                              Name = "item"
                          };

            element.SetElementType(type);
            element.SetQualifiedName(new XmlQualifiedName("item", resolver.TargetNamespace.Namespace));
            return element;
        }

    }
}
