using System.Xml.Schema;

namespace Xtee.CodeDom.MetaInfo
{
    /// <summary>
    /// The text of a simple-content type that has attributes: a required property named Value of
    /// the content's simple base type, written and read as the element's text instead of as an
    /// attribute.
    /// </summary>
    public class SimpleContentInfo : AttributeInfo
    {
        private readonly XmlSchemaSimpleType _simpleType;
        private TypeInfo _typeInfo;

        public SimpleContentInfo(XmlSchemaSimpleType simpleType, SchemaObjectClassInfo owner)
            : base(new XmlSchemaAttribute { SchemaTypeName = simpleType.QualifiedName, Use = XmlSchemaUse.Required }, owner)
        {
            _simpleType = simpleType;
        }

        public override string Name
        {
            get { return "Value"; }
        }

        public override TypeInfo TypeInfo
        {
            get { return _typeInfo ?? (_typeInfo = new SimpleTypeInfo(FullName, _simpleType, Owner)); }
        }
    }
}
