/*
 * Holds an xsd:NMTOKENS, a whitespace-separated list of name tokens, as one string. It is parsed
 * through the remoting SoapNmtokens helper, formatted by a new SoapNmtokens and typed via
 * SoapNmtokens.XsdType. Parsing runs ahead of the base constructor, so a failure leaves no
 * instance. TryParse returns false and null in that case, and the implicit conversion from string
 * can throw likewise.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNMTOKENS:SimpleSoapType<string> {

        public XsdNMTOKENS(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdNMTOKENS val)
        {
            return val.Value;
        }

        public static implicit operator XsdNMTOKENS(string val)
        {
            return new XsdNMTOKENS(val);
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
        /// The list is not split; Value keeps all tokens in one string.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapNmtokens.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNMTOKENS result)
        {
            try
            {
                result = new XsdNMTOKENS(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapNmtokens(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNmtokens.XsdType;
        }
    }
}
