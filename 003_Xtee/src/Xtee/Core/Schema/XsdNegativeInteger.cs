/*
 * Holds an xsd:negativeInteger as a decimal through the remoting SoapNegativeInteger helper, used
 * for parsing, formatting and the schema type name. Both constructors store the helper's Value
 * instead of their raw input, so any check or change the helper makes applies to text and numbers
 * alike. TryParse converts an exception from the text path into false and null.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNegativeInteger:SimpleSoapType<decimal> {

        public XsdNegativeInteger(string value):base(Parse(value))
        {
        }

        /// <summary>
        /// The implicit conversion from decimal calls this constructor, so a number the helper
        /// rejects throws at the conversion.
        /// </summary>
        public XsdNegativeInteger(decimal value) : base(new SoapNegativeInteger(value).Value)
        {
        }

        public static implicit operator decimal(XsdNegativeInteger val)
        {
            return val.Value;
        }

        public static implicit operator XsdNegativeInteger(decimal val)
        {
            return new XsdNegativeInteger(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }

        public decimal Value
        {
            get { return base.Value; }
            // The setter writes the decimal as given, without the helper.
            set { base.Value = value; }
        }

        protected new static decimal Parse(string value) {
            return SoapNegativeInteger.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNegativeInteger result)
        {
            try
            {
                result = new XsdNegativeInteger(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return new SoapNegativeInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNegativeInteger.XsdType;
        }
    }
}
