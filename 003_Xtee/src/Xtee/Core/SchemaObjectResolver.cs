/*
 * Finds schema elements, attributes and types in an XmlSchemaSet by qualified name, and passes
 * schema listing and header-message lookup on to a Description. TargetSchemas uses only the
 * Namespace part of the target name. Each Locate method returns null when nothing matches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core.Services.Description;

namespace Xtee.Core
{
    public class SchemaObjectResolver : ISchemaObjectResolver
    {
        public XmlSchemaSet SchemaSet { get; private set; }

        private Description description;

        public SchemaObjectResolver(XmlQualifiedName targetNamespace, XmlSchemaSet schemaSet, Description description)
        {
            TargetNamespace = targetNamespace;
            SchemaSet = schemaSet;
            this.description = description;
        }

        public IEnumerable<XmlSchema> TargetSchemas()
        {
            return description.Schemas(TargetNamespace.Namespace);
        }

        public IEnumerable<XmlSchema> AllWsdlTypesSchemas()
        {
            return description.AllWsdlTypesSchemas();
        }

        public XmlSchemaElement LocateElementBy(XmlQualifiedName xmlQualifiedName)
        {
            // Only schemas whose target namespace equals the name's namespace are searched, and
            // the first one that contains the name wins. XmlSchema.Elements is only filled after
            // the schema set has been compiled.
            foreach (XmlSchema schema in SchemaSet.Schemas(xmlQualifiedName.Namespace))
            {
                if (schema.Elements.Contains(xmlQualifiedName))
                {
                    return (XmlSchemaElement) schema.Elements[xmlQualifiedName];
                }
            }

            return null;
        }

        public XmlSchemaAttribute LocateAttributeBy(XmlQualifiedName xmlQualifiedName)
        {
            foreach (XmlSchema schema in SchemaSet.Schemas(xmlQualifiedName.Namespace))
            {
                // Attributes are matched the same way as elements, by exact qualified name within
                // schemas of that namespace.
                if (schema.Attributes.Contains(xmlQualifiedName))
                {
                    return (XmlSchemaAttribute) schema.Attributes[xmlQualifiedName];
                }
            }

            return null;
        }

        public XmlSchemaType LocateTypeBy(XmlQualifiedName qualifiedName)
        {
            // An empty qualified name returns null without searching.
            if (qualifiedName.IsEmpty) { return null; }

            foreach (XmlSchema schema in SchemaSet.Schemas(qualifiedName.Namespace))
            {
                XmlSchemaObjectTable schemaTypes = schema.SchemaTypes;
                foreach (DictionaryEntry type in schemaTypes)
                {
                    // Entries in the table whose value is not an XmlSchemaType are skipped.
                    if (type.Value is XmlSchemaType)
                    {
                        // Only the local name is compared; the namespace is already fixed by the
                        // Schemas(namespace) filter. For example, {urn:a}Foo matches key Foo in a
                        // schema that targets urn:a.
                        if (((XmlQualifiedName) type.Key).Name == qualifiedName.Name)
                            return (XmlSchemaType) type.Value;
                    }
                }
            }

            return null;
        }

        public System.Web.Services.Description.Message LocateMessage(XmlQualifiedName qualifiedName)
        {
            // The message lookup is passed directly to the Description's GetHeaderMessage.
            return description.GetHeaderMessage(qualifiedName);
        }

        public XmlQualifiedName TargetNamespace { get; private set; }
    }
}
