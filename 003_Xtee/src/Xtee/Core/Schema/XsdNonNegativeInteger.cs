/*
 * Holds an xsd:nonNegativeInteger as a decimal, with the remoting SoapNonNegativeInteger helper
 * handling parsing, formatting and the schema type name. Each constructor hands its input to the
 * helper and stores the helper's Value, so numbers and text get the same handling. TryParse
 * reports any exception from the string constructor as false with a null result.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdNonNegativeInteger:SimpleSoapType<decimal> {

        public XsdNonNegativeInteger(string value):base(Parse(value))
        {
        }

        /// <summary>
        /// An implicit decimal conversion lands here too, so an input the helper refuses surfaces
        /// as an exception during the assignment.
        /// </summary>
        public XsdNonNegativeInteger(decimal value) : base(new SoapNonNegativeInteger(value).Value)
        {
        }

        public static implicit operator decimal(XsdNonNegativeInteger val)
        {
            return val.Value;
        }

        public static implicit operator XsdNonNegativeInteger(decimal val)
        {
            return new XsdNonNegativeInteger(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }
        
        public decimal Value
        {
            get { return base.Value; }
            // Assignments through this setter do not pass through the helper.
            set { base.Value = value; }
        }

        protected new static decimal Parse(string value) {
            return SoapNonNegativeInteger.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdNonNegativeInteger result)
        {
            try
            {
                result = new XsdNonNegativeInteger(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return new SoapNonNegativeInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNonNegativeInteger.XsdType;
        }
    }
	
}
