/*
 * Describes an XML schema simple type. It keeps the schema type so IsUserDefined can be answered
 * by the IsUserDefined extension method, and it reports IsAbstract as false; both overrides are
 * sealed, so subclasses cannot change them.
 */
using System.Xml.Schema;

namespace Xtee.CodeDom.MetaInfo
{
    public class SimpleTypeInfo :TypeInfo
    {
        private readonly XmlSchemaSimpleType _xmlSchemaSimpleType;
        public SimpleTypeInfo(string fullName, XmlSchemaSimpleType xmlSchemaSimpleType, SchemaObjectClassInfo owner) : base(fullName, xmlSchemaSimpleType, owner)
        {
            _xmlSchemaSimpleType = xmlSchemaSimpleType;
        }
        public sealed override bool IsUserDefined
        {
            get { return _xmlSchemaSimpleType.IsUserDefined(); }
        }
        public sealed override bool IsAbstract
        {
            get { return false; }
        }
    }
}
