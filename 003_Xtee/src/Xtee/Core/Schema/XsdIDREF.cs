/*
 * Holds an xsd:IDREF as a string, with the remoting SoapIdref helper used to read text in the
 * constructor, format it in ToString and supply the schema type name. Because the string
 * constructor runs Parse before the base constructor, bad input throws before an instance exists.
 * TryParse reports that as false with null, and assigning a string implicitly goes through the
 * same constructor.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdIDREF:SimpleSoapType<string> {

        public XsdIDREF(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdIDREF val)
        {
            return val.Value;
        }

        public static implicit operator XsdIDREF(string val)
        {
            return new XsdIDREF(val);
        }

        public static Type GetRuntimeType() {
            return typeof(string);
        }

        public string Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        protected new static string Parse(string value) {
            return SoapIdref.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdIDREF result)
        {
            try
            {
                result = new XsdIDREF(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// A fresh SoapIdref is built from the current Value on each call.
        /// </summary>
        public override string ToString()
        {
            return new SoapIdref(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapIdref.XsdType;
        }
    }
}
