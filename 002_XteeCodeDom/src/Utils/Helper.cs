using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Xtee.CodeDom.ClassBuilder;
using Xtee.CodeDom.Filewriter;
using Microsoft.CSharp;

namespace Xtee.CodeDom.Utils
{
    public class Helper
    {
        /// <summary>
        /// Sets the name of the element qualified.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="el">The el.</param>
        public static void SetElementQualifiedName(XmlQualifiedName name, XmlSchemaElement el)
        {
            // Sets XmlSchemaElement's private "qualifiedName" field by reflection. GetField
            // returns null if that field name is absent, and SetValue would then throw
            // NullReferenceException.
            typeof (XmlSchemaElement).GetField("qualifiedName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(el, name);
        }

    }
}
