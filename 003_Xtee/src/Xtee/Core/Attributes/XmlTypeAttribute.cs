/*
 * Attribute that carries an XML type name, a namespace and a target CLR type.
 */
using System;

namespace Xtee.Core.Attributes {
    public class XmlTypeAttribute : Attribute{
        public string Name { get; set; }
        public string Namespace { get; set; }
        public Type Target { get; set; }
    }
}
