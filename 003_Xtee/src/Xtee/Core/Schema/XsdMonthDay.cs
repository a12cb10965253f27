/*
 * Holds an xsd:gMonthDay as a DateTime. The remoting SoapMonthDay helper reads text, wraps
 * DateTime input in the second constructor, formats output and gives the schema type name. The
 * string constructor parses before the base constructor, and TryParse turns any exception from it
 * into false with a null result.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdMonthDay:SimpleSoapType<DateTime> {

        public XsdMonthDay(string value):base(Parse(value))
        {
        }

        public XsdMonthDay(DateTime dateTime) : base(new SoapMonthDay(dateTime).Value)
        {
        }

        public static implicit operator DateTime(XsdMonthDay val)
        {
            return val.Value;
        }

        public static implicit operator XsdMonthDay(DateTime val)
        {
            return new XsdMonthDay(val);
        }

        public static Type GetRuntimeType() {
            return typeof(DateTime);
        }

        public DateTime Value
        {
            get { return base.Value; }
            // Assigning here skips SoapMonthDay; only the constructors go through it.
            set { base.Value = value; }
        }

        protected new static DateTime Parse(string value) {
            return SoapMonthDay.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdMonthDay result)
        {
            try
            {
                result = new XsdMonthDay(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Output comes from a new SoapMonthDay built on the current Value.
        /// </summary>
        public override string ToString()
        {
            return new SoapMonthDay(Value).ToString();
        }
        public override string GetXsiType()
        {
            return SoapMonthDay.XsdType;
        }
    }
}
