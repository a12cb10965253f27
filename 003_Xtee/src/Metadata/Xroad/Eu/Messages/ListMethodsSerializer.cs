/*
 * Serializes the listMethods request body, which has no fields, so each override only calls the
 * AbstractXteeSerializable implementation. The XmlType attribute binds the listMethods element
 * name and namespace to ListMethods.
 */
using Xtee.Core.Attributes;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Core.Envelope;
using Xtee.Core.Envelope.Header;


namespace Metadata.Xroad.Eu.Messages
{
    [global::Xtee.Core.Attributes.XmlType(Name="listMethods", Namespace="http://metadata.x-road.eu/", Target=typeof(ListMethods))]
    public class ListMethodsSerializer : Xtee.Core.Types.AbstractXteeSerializable
    {
        protected ListMethods clazz;

        public ListMethodsSerializer(ListMethods clazz)
        {
            this.clazz = clazz;
        }

        public override void WriteXmlAttributes(Xtee.Core.IXteeXmlWriter Writer)
        {
            base.WriteXmlAttributes(Writer);
        }

        public override void WriteXml(Xtee.Core.IXteeXmlWriter Writer)
        {
            // Writes nothing of its own; any output comes from the base class.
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
