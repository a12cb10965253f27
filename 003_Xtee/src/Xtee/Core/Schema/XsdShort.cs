/*
 * Holds a short with implicit conversions both ways. The string constructor parses before the base
 * constructor runs, and TryParse turns any exception from that into false with a null result.
 */
using System;

using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdShort:SimpleType<short> {

        public XsdShort(string value):base(Parse(value))
        {
        }

        public XsdShort(short value) : base(value)
        {
        }

        public static implicit operator short(XsdShort val)
        {
            return val.Value;
        }

        public static implicit operator XsdShort(short val)
        {
            return new XsdShort(val);
        }

        public static Type GetRuntimeType() {
            return typeof(short);
        }

        public short Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// short.Parse uses the current culture and allows a sign and surrounding white space.
        /// "32768" is one past short.MaxValue, so it overflows and TryParse returns false.
        /// </summary>
        protected new static short Parse(string value) {
            return short.Parse(value);
        }

        public static bool TryParse(string value, out XsdShort result)
        {
            try
            {
                result = new XsdShort(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
