/*
 * Reads the arrayType attribute of a SOAP-encoded array restriction and turns it into the
 * qualified name of the item type. The constructor does all the work: it finds the raw attribute
 * value, splits off an optional prefix and strips the trailing brackets. It then resolves the
 * prefix against the namespace declarations of the schema that contains the restriction.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.CodeDom.Wrapper
{

    public class ArrayType
    {
        private readonly XmlSchemaComplexContentRestriction _restriction;

        public XmlQualifiedName QualifiedName { get; private set; }

        public ArrayType(XmlSchemaComplexContentRestriction restriction)
        {
            _restriction = restriction;

            var rawArrayAttribute = ResolveArrayTypeAttribute();

            if(rawArrayAttribute == null)
            {
                throw new Exception("Unable to locate arrayType attribute from XmlSchemaComplexContentRestriction!");
            }

            // "tns:Item[]" gives colonIndex 3, name "Item" and prefix "tns". "Item[][]" has no
            // colon, so its name is "Item" and the empty prefix is looked up, which matches a
            // default namespace declaration.
            var colonIndex = rawArrayAttribute.LastIndexOf(":", StringComparison.Ordinal);
            var name = rawArrayAttribute.Substring(colonIndex + 1).TrimEnd('[', ']');

            var schema = GetSchema(restriction);

            if(colonIndex == -1)
            {
                var ns = ResolveNamespace(string.Empty, schema);
                QualifiedName = new XmlQualifiedName(name, ns);
            }
            else
            {
                var prefix = rawArrayAttribute.Substring(0, colonIndex);
                var ns = ResolveNamespace(prefix, schema);
                QualifiedName = new XmlQualifiedName(name, ns);
            }

            // ResolveNamespace falls back to the prefix itself, so an unknown prefix becomes the
            // namespace. Only an empty result is rejected here.
            if(QualifiedName.Namespace == string.Empty)
            {
                throw new Exception(string.Format("Unable to determine full namespace from arrayType attribute {0} ", rawArrayAttribute));
            }

        }

        private string ResolveArrayTypeAttribute()
        {
            // Only the first attribute of the restriction is checked. Any unhandled attribute
            // whose name contains "arrayType" matches, so a prefixed form such as wsdl:arrayType
            // also matches.
            if(_restriction.Attributes.Count > 0)
            {
                var restrictionAttribute = (XmlSchemaAttribute)_restriction.Attributes[0];
                foreach(XmlAttribute unhandledAttribute in restrictionAttribute.UnhandledAttributes)
                {
                    if(unhandledAttribute.Name.Contains("arrayType"))
                    {
                        return unhandledAttribute.Value;
                    }
                }
            }
            return null;
        }

        private string ResolveNamespace(string prefix, XmlSchema inSchema)
        {
            var namespaces = inSchema.Namespaces.ToArray();
            foreach(XmlQualifiedName item in namespaces)
            {
                if(item.Name == prefix)
                    return item.Namespace;
            }
            return prefix;
        }

        private XmlSchema GetSchema(XmlSchemaObject @object)
        {
            var parent = @object.Parent;
            while(!(parent is XmlSchema))
            {
                parent = parent.Parent;
            }
            return parent as XmlSchema;
        }
    }
}
