/*
 * Serializes the allowedMethods request body, which has no fields of its own, so all four
 * overrides only call AbstractXteeSerializable. The XmlType attribute ties the allowedMethods
 * element name and namespace to the AllowedMethods type.
 */
using Xtee.Core.Attributes;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Core.Envelope;
using Xtee.Core.Envelope.Header;


namespace Metadata.Xroad.Eu.Messages
{
    [global::Xtee.Core.Attributes.XmlType(Name="allowedMethods", Namespace="http://metadata.x-road.eu/", Target=typeof(AllowedMethods))]
    public class AllowedMethodsSerializer : Xtee.Core.Types.AbstractXteeSerializable
    {
        protected AllowedMethods clazz;

        public AllowedMethodsSerializer(AllowedMethods clazz)
        {
            this.clazz = clazz;
        }

        public override void WriteXmlAttributes(Xtee.Core.IXteeXmlWriter Writer)
        {
            base.WriteXmlAttributes(Writer);
        }

        public override void WriteXml(Xtee.Core.IXteeXmlWriter Writer)
        {
            // Emits no element of its own; anything written comes from the base implementation.
            base.WriteXml(Writer);
        }

        public override void ReadXmlAttributes(Xtee.Core.IXteeXmlReader Reader)
        {
            base.ReadXmlAttributes(Reader);
        }

        public override void ReadXml(Xtee.Core.IXteeXmlReader Reader)
        {
            base.ReadXml(Reader);
        }
    }
}
