/*
 * Holds an xsd:NCName, a name without a colon, as a string, with the remoting SoapNcName helper
 * doing the reading, the formatting and the naming of the schema type. Text is parsed in the
 * constructor before the base constructor runs. TryParse catches any exception there and returns
 * false with null, and the implicit conversion from string constructs and so may throw.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNCName:SimpleSoapType<string> {

        public XsdNCName(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdNCName val)
        {
            return val.Value;
        }

        public static implicit operator XsdNCName(string val)
        {
            return new XsdNCName(val);
        }

        public static Type GetRuntimeType() {
            return typeof(string);
        }

        public string Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// The stored string is the helper's Value, not the text as passed.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapNcName.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNCName result)
        {
            try
            {
                result = new XsdNCName(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapNcName(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNcName.XsdType;
        }
    }
}
