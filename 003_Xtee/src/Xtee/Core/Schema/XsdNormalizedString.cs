/*
 * Holds an xsd:normalizedString as a string through the remoting SoapNormalizedString helper,
 * which parses text in the constructor, formats it in ToString and supplies the schema type name.
 * Because Parse runs before the base constructor, text the helper rejects leaves no instance.
 * TryParse then returns false with a null result, and the implicit string conversion constructs in
 * the same way.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNormalizedString:SimpleSoapType<string> {

        public XsdNormalizedString(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdNormalizedString val)
        {
            return val.Value;
        }

        public static implicit operator XsdNormalizedString(string val)
        {
            return new XsdNormalizedString(val);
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
        /// The helper's Value is stored, so any change it makes to the text is what Value returns
        /// later.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapNormalizedString.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNormalizedString result)
        {
            try
            {
                result = new XsdNormalizedString(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapNormalizedString(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNormalizedString.XsdType;
        }
    }
}
