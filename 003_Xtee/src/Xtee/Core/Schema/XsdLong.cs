/*
 * Holds a long with implicit conversions both ways. The string constructor parses the text before
 * the base constructor runs, and TryParse turns any exception from that into false with a null
 * result.
 */
using System;

using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdLong:SimpleType<long> {


        public XsdLong(string value):base(Parse(value))
        {
        }

        public XsdLong(long value) : base(value)
        {
        }

        public static implicit operator long(XsdLong val)
        {
            return val.Value;
        }

        public static implicit operator XsdLong(long val)
        {
            return new XsdLong(val);
        }

        public static Type GetRuntimeType() {
            return typeof(long);
        }

        public long Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// long.Parse follows the current culture and allows a sign and surrounding white space.
        /// "9223372036854775808" is one past long.MaxValue and overflows, so TryParse returns false
        /// for it.
        /// </summary>
        protected new static long Parse(string value) {
            return long.Parse(value)  ;
        }

        public static bool TryParse(string value, out XsdLong result)
        {
            try
            {
                result = new XsdLong(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
