/*
 * Finds schema elements, attributes and types, and WSDL messages, by qualified name. It extends
 * ISchemaObjectLocater and exposes the schema's target namespace.
 */
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.Core
{
    public interface ISchemaObjectResolver : ISchemaObjectLocater
    {
        XmlSchemaElement LocateElementBy(XmlQualifiedName xmlQualifiedName);
        XmlSchemaAttribute LocateAttributeBy(XmlQualifiedName xmlQualifiedName);
        XmlSchemaType LocateTypeBy(XmlQualifiedName qualifiedName);
        /// <summary>
        /// Returns the WSDL message for a qualified name, using the System.Web.Services.Description
        /// type.
        /// </summary>
        System.Web.Services.Description.Message LocateMessage(XmlQualifiedName qualifiedName);
        XmlQualifiedName TargetNamespace { get; }
    }
}
