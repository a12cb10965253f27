/*
 * Holds an xsd:NOTATION value as a string. Text goes through the remoting SoapNotation helper on
 * construction, a new SoapNotation formats it, and SoapNotation.XsdType names the schema type. The
 * string constructor parses before calling the base constructor. TryParse catches any exception
 * from that and returns false with a null result, and the implicit string conversion constructs
 * the same way.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNOTATION:SimpleSoapType<string> {

        public XsdNOTATION(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdNOTATION val)
        {
            return val.Value;
        }

        public static implicit operator XsdNOTATION(string val)
        {
            return new XsdNOTATION(val);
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
        /// Stores the helper's Value in place of the raw text.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapNotation.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNOTATION result)
        {
            try
            {
                result = new XsdNOTATION(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapNotation(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNotation.XsdType;
        }
    }
}
