/*
 * Holds an XML Schema time value as a DateTime. SoapTime parses the lexical form in the string
 * constructor and formats it again in ToString. The implicit conversions to and from DateTime,
 * together with GetXsiType, let it be used wherever a DateTime or a typed xsd:time value is
 * expected.
 */
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Xtee.Core.Schema
{
    [Serializable]
    public class XsdTime : SimpleSoapType<DateTime>
    {        
        public XsdTime(string value)
            : base(Parse(value))
        {
        }

        public XsdTime(DateTime dateTime)
            : base(new SoapTime(dateTime).Value)
        {
        }

        public static implicit operator DateTime(XsdTime val)
        {
            return val.Value;
        }

        public static implicit operator XsdTime(DateTime val)
        {
            return new XsdTime(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(DateTime);
        }

        public DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        protected static DateTime Parse(string value)
        {
            return SoapTime.Parse(value).Value;
        }

        /// <summary>
        /// Parse failures of any kind, including null input, give false and a null result instead
        /// of throwing.
        /// </summary>
        public static bool TryParse(string value, out XsdTime result)
        {
            try
            {
                result = new XsdTime(value);

                return true;
            }
            catch (Exception)
            {
                result = null;

                return false;
            }
        }
        
        /// <summary>
        /// Formatting goes through SoapTime, so the text comes out in xsd:time lexical form rather
        /// than in DateTime's own culture-dependent format.
        /// </summary>
        public override String ToString()
        {
            return new SoapTime(Value).ToString();
        }

        public override String GetXsiType()
        {
            return SoapTime.XsdType;
        }
    }
}
