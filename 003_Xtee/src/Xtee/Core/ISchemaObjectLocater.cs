/*
 * Declares lookups that find XML schema elements and types by their qualified names.
 */
using System.Xml;
using System.Xml.Schema;

namespace Xtee.Core
{
    public interface ISchemaObjectLocater
    {
        XmlSchemaElement LocateElementBy(XmlQualifiedName xmlQualifiedName);
        XmlSchemaType LocateTypeBy(XmlQualifiedName qualifiedName);
    }
}
