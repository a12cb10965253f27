/*
 * Holds an xsd:decimal as a .NET decimal, converting text through XmlConvert in both directions so
 * the machine's culture plays no part. Implicit conversions go to and from decimal. TryParse wraps
 * the parsing constructor and returns false and null instead of the exception.
 */
using System;
using System.Xml;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdDecimal:SimpleSoapType<decimal> {

        public XsdDecimal(string value):base(Parse(value))
        {
        }

        public XsdDecimal(decimal value) : base(value)
        {
        }

        public static implicit operator decimal(XsdDecimal val)
        {
            return val.Value;
        }

        public static implicit operator XsdDecimal(decimal val)
        {
            return new XsdDecimal(val);
        }

        public static Type GetRuntimeType() {
            return typeof(decimal);
        }

        public decimal Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Uses the XML number form: a point as separator, an optional sign, no exponent and no
        /// thousands separators. "+012.50" gives 12.50, which ToString writes as "12.50" because
        /// decimal keeps its scale.
        /// </summary>
        protected new static decimal Parse(string value) {
            return XmlConvert.ToDecimal(value);
        }

        public static bool TryParse(string value, out XsdDecimal result)
        {
            try
            {
                result = new XsdDecimal(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return XmlConvert.ToString(Value);
        }

        public override string GetXsiType()
        {
            return "decimal";
        }

    }
}
