/*
 * Holds an xsd:integer as a decimal, using the remoting SoapInteger helper for parsing, formatting
 * and the schema type name. Both constructors route the number through SoapInteger before storing
 * its Value, so text and numbers get the same treatment. TryParse catches whatever the string path
 * throws and returns false with null.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdInteger:SimpleSoapType<decimal> {

        public XsdInteger(string value):base(Parse(value))
        {
        }

        public XsdInteger(decimal value) : base(new SoapInteger(value).Value)
        {
        }

        public static implicit operator decimal(XsdInteger val)
        {
            return val.Value;
        }

        public static implicit operator XsdInteger(decimal val)
        {
            return new XsdInteger(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }

        public decimal Value
        {
            get { return base.Value; }
            // The setter stores the number as given; only the constructors pass it through
            // SoapInteger.
            set { base.Value = value; }
        }

        protected new static decimal Parse(string value) {
            return SoapInteger.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdInteger result)
        {
            try
            {
                result = new XsdInteger(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// Formatting builds a fresh SoapInteger from Value on every call.
        /// </summary>
        public override string ToString()
        {
            return new SoapInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapInteger.XsdType;
        }
    }
}
