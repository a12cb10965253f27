/*
 * Holds an xsd:positiveInteger as a decimal. The remoting SoapPositiveInteger helper parses text,
 * wraps numbers passed to the decimal constructor, formats output and names the schema type. Both
 * constructors keep the helper's Value rather than the raw input. TryParse turns any exception
 * from the string constructor into false and a null result.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdPositiveInteger:SimpleSoapType<decimal> {

        public XsdPositiveInteger(string value):base(Parse(value))
        {
        }

        /// <summary>
        /// The implicit conversion from decimal constructs through here, so a value the helper
        /// rejects throws at the point of conversion.
        /// </summary>
        public XsdPositiveInteger(decimal value) : base(new SoapPositiveInteger(value).Value)
        {
        }

        public static implicit operator decimal(XsdPositiveInteger val)
        {
            return val.Value;
        }

        public static implicit operator XsdPositiveInteger(decimal val)
        {
            return new XsdPositiveInteger(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }

        public decimal Value
        {
            get { return base.Value; }
            // The setter stores its decimal without consulting the helper.
            set { base.Value = value; }
        }

        protected new static decimal Parse(string value) {
            return SoapPositiveInteger.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdPositiveInteger result)
        {
            try
            {
                result = new XsdPositiveInteger(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapPositiveInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapPositiveInteger.XsdType;
        }
    }
	
}
