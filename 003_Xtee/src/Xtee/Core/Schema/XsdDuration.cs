/*
 * Holds an xsd:duration as a TimeSpan, using the remoting SoapDuration helper to read the ISO 8601
 * style text, write it back and name the schema type. The string constructor parses before the
 * base constructor runs. TryParse converts any exception from that into false with a null result,
 * and the implicit conversions move between the wrapper and TimeSpan.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdDuration:SimpleSoapType<System.TimeSpan> {

        public XsdDuration(string value):base(Parse(value))
        {
        }

        public XsdDuration(System.TimeSpan value) : base(value)
        {
        }

        public static implicit operator TimeSpan(XsdDuration val)
        {
            return val.Value;
        }

        public static implicit operator XsdDuration(TimeSpan val)
        {
            return new XsdDuration(val);
        }

        public static Type GetRuntimeType() {
            return typeof(System.TimeSpan);
        }

        public System.TimeSpan Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Text such as "PT1H30M" becomes a TimeSpan of one hour thirty minutes. ToString may write
        /// it in a longer form than the one read.
        /// </summary>
        protected new static System.TimeSpan Parse(string value) {
            return SoapDuration.Parse(value);
        }

        public static bool TryParse(string value, out XsdDuration result)
        {
            try
            {
                result = new XsdDuration(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return SoapDuration.ToString(Value);
        }

        public override string GetXsiType()
        {
            return SoapDuration.XsdType;
        }

    }
}
