/*
 * Holds a float read and written with a fixed en-US culture, so a point is the decimal separator
 * whatever culture the process runs under. Parsing happens in the string constructor before the
 * base constructor. TryParse turns its exceptions into false, and implicit conversions move to and
 * from float.
 */
using System;
using System.Globalization;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;

namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdFloat:SimpleType<System.Single> {

        /// <summary>
        /// Shared by Parse and ToString, so text read and text written use the same separators.
        /// </summary>
        private static System.Globalization.CultureInfo culture =
                new System.Globalization.CultureInfo("en-US");

        public XsdFloat(string value):base(Parse(value))
        {
        }

        public XsdFloat(float value) : base(value)
        {
        }

        public static implicit operator float(XsdFloat val)
        {
            return val.Value;
        }

        public static implicit operator XsdFloat(float val)
        {
            return new XsdFloat(val);
        }

        public static Type GetRuntimeType() {
            return typeof(float);
        }

        public override string ToString()
        {
            return ToString(culture);
        }

        public float Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Single.Parse here also accepts en-US thousands separators and exponents: "1,234.5" gives
        /// 1234.5 and "1e3" gives 1000.
        /// </summary>
        protected new static float Parse(string value) {
            return Single.Parse(value, culture);
        }

        public static bool TryParse(string value, out XsdFloat result)
        {
            try
            {
                result = new XsdFloat(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
