/*
 * Holds an xsd:Name as a string, using the remoting SoapName helper to read text in the
 * constructor, format it in ToString and give GetXsiType its name. Parsing precedes the base
 * constructor, so invalid text throws before an object exists. TryParse returns false and null in
 * that case, and the implicit conversion from string can throw the same way.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdName:SimpleSoapType<string> {

        public XsdName(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdName val)
        {
            return val.Value;
        }

        public static implicit operator XsdName(string val)
        {
            return new XsdName(val);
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
        /// The stored string is whatever SoapName yields as its Value.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapName.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdName result)
        {
            try
            {
                result = new XsdName(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapName(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapName.XsdType;
        }
    }
}
