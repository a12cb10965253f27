using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    /// <summary>
    /// Wraps a byte value. This type defines no schema type name or wire formatting of its own.
    /// </summary>
    [Serializable]
    public class XsdByte:SimpleType<byte> {
        public XsdByte(string value):base(Parse(value))
        {
        }

        public XsdByte(byte value) : base(value)
        {
        }

        /// <summary>
        /// Throws NullReferenceException when given a null wrapper.
        /// </summary>
        public static implicit operator byte(XsdByte val)
        {
            return val.Value;
        }

        public static implicit operator XsdByte(byte val)
        {
            return new XsdByte(val);
        }

        public static Type GetRuntimeType() {
            return typeof(byte);
        }

        public byte Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Uses the current culture. Text outside 0 to 255 throws OverflowException, for example
        /// "256" or "-1".
        /// </summary>
        protected static byte Parse(string value) {
            return byte.Parse(value);
        }

        /// <summary>
        /// Any failure, including null or overflow, yields false with a null result.
        /// </summary>
        public static bool TryParse(string value, out XsdByte result)
        {
            try
            {
                result = new XsdByte(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }

    }
}
