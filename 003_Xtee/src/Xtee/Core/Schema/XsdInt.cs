/*
 * Holds an int with implicit conversions both ways. Text is parsed in the string constructor
 * before the base constructor runs, and TryParse reports any failure there as false with a null
 * result.
 */
using System;

using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdInt:SimpleType<int> {

        public XsdInt(string value):base(Parse(value))
        {
        }

        public XsdInt(int value) : base(value)
        {
        }

        public static implicit operator int(XsdInt val)
        {
            return val.Value;
        }

        public static implicit operator XsdInt(int val)
        {
            return new XsdInt(val);
        }

        public static Type GetRuntimeType() {
            return typeof(int);
        }

        public int Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// int.Parse uses the current culture and allows surrounding white space and a sign, so "
        /// -5 " gives -5. "2147483648" overflows, and TryParse returns false for it.
        /// </summary>
        protected new static int Parse(string value) {
            return int.Parse(value);
        }

        public static bool TryParse(string value, out XsdInt result)
        {
            try
            {
                result = new XsdInt(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

    }
}
