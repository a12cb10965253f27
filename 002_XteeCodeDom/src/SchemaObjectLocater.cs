/*
 * Finds global schema elements and types by qualified name in the WSDL schema set on
 * Context.Current. It searches only schemas whose namespace matches, returns the first hit, and
 * returns null otherwise.
 */
using System.Collections;
using System.Xml;
using System.Xml.Schema;

using Xtee.Core;

namespace Xtee.CodeDom {
    public class SchemaObjectLocater : ISchemaObjectLocater {
        public XmlSchemaElement LocateElementBy(XmlQualifiedName xmlQualifiedName) {
            foreach (XmlSchema schema in Context.Current.WsdlSchemaSet.Schemas(xmlQualifiedName.Namespace)) {
                if (schema.Elements.Contains(xmlQualifiedName)) {
                    return (XmlSchemaElement)schema.Elements[xmlQualifiedName];
                }
            }

            return null;
        }

        public XmlSchemaType LocateTypeBy(XmlQualifiedName qualifiedName) {
            // An empty name returns null before any schema is scanned.
            if (qualifiedName.IsEmpty) {
                return null;
            }

            foreach (XmlSchema schema in Context.Current.WsdlSchemaSet.Schemas(qualifiedName.Namespace)) {
                var types = schema.SchemaTypes;
                foreach (DictionaryEntry type in types) {
                    // Only the local name is compared, since the Schemas filter already matched
                    // the namespace; entries whose value isn't an XmlSchemaType are skipped.
                    if (type.Value is XmlSchemaType && ((XmlQualifiedName)type.Key).Name == qualifiedName.Name) {
                        return (XmlSchemaType)type.Value;
                    }
                }
            }

            return null;
        }
    }
}
