/*
 * Holds an xsd:gMonth as a DateTime through the remoting SoapMonth helper, which reads text, wraps
 * dates passed in and formats the value back out. Both constructors store SoapMonth's Value rather
 * than their input, for text and DateTime alike. TryParse converts any exception from the text
 * path into false and null.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdMonth:SimpleSoapType<DateTime> {

        public XsdMonth(string value):base(Parse(value))
        {
        }

        public XsdMonth(DateTime dateTime) : base(new SoapMonth(dateTime).Value)
        {
        }

        public static implicit operator DateTime(XsdMonth val)
        {
            return val.Value;
        }

        public static implicit operator XsdMonth(DateTime val)
        {
            return new XsdMonth(val);
        }

        public static Type GetRuntimeType() {
            return typeof(DateTime);
        }

        public DateTime Value
        {
            get { return base.Value; }
            // The setter stores the DateTime directly, without passing it through SoapMonth.
            set { base.Value = value; }
        }

        protected new static DateTime Parse(string value) {
            return SoapMonth.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdMonth result)
        {
            try
            {
                result = new XsdMonth(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// ToString wraps Value in a new SoapMonth each time, so the output follows that helper's
        /// gMonth form.
        /// </summary>
        public override string ToString()
        {
            return new SoapMonth(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapMonth.XsdType;
        }

    }
}
