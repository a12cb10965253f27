/*
 * Exposes two non-public XmlSchemaElement methods as extension methods. Each method is looked up
 * once by reflection and then called through a delegate bound to the given element. This lets
 * callers set an element's type and qualified name outside schema compilation.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.CodeDom
{
    public static class XmlSchemaElementExtensions
    {
        /// <summary>
        /// If XmlSchemaElement has no such method, this field is null and CreateDelegate fails on
        /// the first call.
        /// </summary>
        private static readonly MethodInfo _setElementTypeMethod =
            typeof (XmlSchemaElement).GetMethod("SetElementType", BindingFlags.NonPublic | BindingFlags.Instance);

        private static readonly MethodInfo _setQualifiedNameMethod =
            typeof (XmlSchemaElement).GetMethod("SetQualifiedName", BindingFlags.NonPublic | BindingFlags.Instance);


        public static void SetElementType(this XmlSchemaElement element, XmlSchemaType value)
        {
            System.Action<XmlSchemaType> action =
                (System.Action<XmlSchemaType>) System.Delegate.CreateDelegate(typeof (System.Action<XmlSchemaType>), element,
                    _setElementTypeMethod);
            action(value);
        }

        public static void SetQualifiedName(this XmlSchemaElement element, XmlQualifiedName value)
        {
            System.Action<XmlQualifiedName> action =
                (System.Action<XmlQualifiedName>)
                    System.Delegate.CreateDelegate(typeof (System.Action<XmlQualifiedName>), element, _setQualifiedNameMethod);
            action(value);
        }
    }
}
