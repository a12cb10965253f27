/*
 * Holds an xsd:NMTOKEN as a string through the remoting SoapNmtoken helper, which parses text in
 * the constructor, formats it in ToString and supplies GetXsiType's name. Because Parse runs
 * before the base constructor, bad text fails construction outright. TryParse reports that as
 * false with a null result, and the implicit string conversion goes through the same constructor.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNMTOKEN:SimpleSoapType<string> {

        public XsdNMTOKEN(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdNMTOKEN val)
        {
            return val.Value;
        }

        public static implicit operator XsdNMTOKEN(string val)
        {
            return new XsdNMTOKEN(val);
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
            return SoapNmtoken.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNMTOKEN result)
        {
            try
            {
                result = new XsdNMTOKEN(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// Each call wraps the current Value in a new SoapNmtoken.
        /// </summary>
        public override string ToString()
        {
            return new SoapNmtoken(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNmtoken.XsdType;
        }
    }
}
