using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    /// <summary>
    /// Wraps a DateTime, using SoapDate for parsing, formatting and the reported schema type name.
    /// </summary>
    [Serializable]
    public class XsdDateTime:SimpleSoapType<DateTime> {

        public XsdDateTime(string value):base(Parse(value))
        {
        }

        /// <summary>
        /// The value is routed through SoapDate, so this constructor stores whatever SoapDate keeps
        /// of it.
        /// </summary>
        public XsdDateTime(DateTime value) : base(new SoapDate(value).Value)
        {
        }

        public static implicit operator DateTime(XsdDateTime val)
        {
            return val.Value;
        }

        public static implicit operator XsdDateTime(DateTime val)
        {
            return new XsdDateTime(val);
        }

        public static Type GetRuntimeType() {
            return typeof(DateTime);
        }

        public DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Throws if the text does not match a format that SoapDate accepts.
        /// </summary>
        protected new static DateTime Parse(string value) {
            return SoapDate.Parse(value).Value;
        }

        /// <summary>
        /// Any failure yields false with a null result.
        /// </summary>
        public static bool TryParse(string value, out XsdDateTime result)
        {
            try
            {
                result = new XsdDateTime(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Formats with SoapDate, so it matches the form that Parse reads back.
        /// </summary>
        public override string ToString()
        {
            return new SoapDate(Value).ToString();
        }

        /// <summary>
        /// Reports SoapDate's type name.
        /// </summary>
        public override string GetXsiType()
        {
            return SoapDate.XsdType;
        }

    }
}
