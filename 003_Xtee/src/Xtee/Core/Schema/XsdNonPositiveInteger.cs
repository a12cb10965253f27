/*
 * Holds an xsd:nonPositiveInteger as a decimal via the remoting SoapNonPositiveInteger helper. The
 * helper reads text, wraps numbers from the decimal constructor, formats output and names the
 * schema type. Both constructors store the helper's Value rather than the input. TryParse catches
 * any exception from the text constructor and returns false with null.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNonPositiveInteger:SimpleSoapType<decimal> {

        public XsdNonPositiveInteger(string value):base(Parse(value))
        {
        }

        /// <summary>
        /// The implicit decimal conversion also reaches this constructor, so whatever the helper
        /// throws for a number propagates from that conversion.
        /// </summary>
        public XsdNonPositiveInteger(decimal value) : base(new SoapNonPositiveInteger(value).Value)
        {
        }

        public static implicit operator decimal(XsdNonPositiveInteger val)
        {
            return val.Value;
        }

        public static implicit operator XsdNonPositiveInteger(decimal val)
        {
            return new XsdNonPositiveInteger(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }

        public decimal Value
        {
            get { return base.Value; }
            // Values set here are stored directly, bypassing the helper.
            set { base.Value = value; }
        }

        protected new static decimal Parse(string value) {
            return SoapNonPositiveInteger.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNonPositiveInteger result)
        {
            try
            {
                result = new XsdNonPositiveInteger(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapNonPositiveInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNonPositiveInteger.XsdType;
        }

    }
}
