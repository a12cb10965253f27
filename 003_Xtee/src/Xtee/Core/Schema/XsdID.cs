/*
 * Holds an xsd:ID as a string, passing text through the remoting SoapId helper on construction and
 * again when formatting, with GetXsiType taken from SoapId.XsdType. TryParse turns any exception
 * thrown during construction into false and a null result. The implicit conversion from string
 * also constructs, so it can throw too.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdID:SimpleSoapType<string> {

        public XsdID(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdID val)
        {
            return val.Value;
        }

        public static implicit operator XsdID(string val)
        {
            return new XsdID(val);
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
        /// Stores the Value of the SoapId built from the text, so the stored string is whatever
        /// that helper yields.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapId.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdID result)
        {
            try
            {
                result = new XsdID(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapId(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapId.XsdType;
        }
    }
}
