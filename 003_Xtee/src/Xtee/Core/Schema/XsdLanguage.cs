/*
 * Holds an xsd:language tag as a string, reading text through the remoting SoapLanguage helper,
 * formatting it with a new SoapLanguage and naming the type from SoapLanguage.XsdType. Parsing
 * happens in the string constructor ahead of the base constructor, so TryParse can turn any
 * exception into false and a null result. The implicit conversion from string uses the same
 * constructor and can throw.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdLanguage:SimpleSoapType<string> {

        public XsdLanguage(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdLanguage val)
        {
            return val.Value;
        }

        public static implicit operator XsdLanguage(string val)
        {
            return new XsdLanguage(val);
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
        /// Keeps the helper's Value rather than the raw text.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapLanguage.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdLanguage result)
        {
            try
            {
                result = new XsdLanguage(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapLanguage(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapLanguage.XsdType;
        }
    }
}
