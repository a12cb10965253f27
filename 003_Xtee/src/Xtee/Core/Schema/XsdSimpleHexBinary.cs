/*
 * Wraps a byte array as an XML Schema hexBinary value. Text is decoded through SoapHexBinary when
 * the object is built, and ToString encodes it back to hex text. The implicit conversions let it
 * be used wherever a byte[] is expected.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Xtee.Core.Schema
{
    [Serializable]
    public class XsdSimpleHexBinary : SimpleSoapArrayType
    {        
        public XsdSimpleHexBinary(string value)
            : base(Parse(value))
        {
        }

        public XsdSimpleHexBinary(byte[] data)
            : base(new SoapHexBinary(data).Value)
        {
        }

        public override System.String ToString()
        {
            return new SoapHexBinary(Value).ToString();
        }

        public override String GetXsiType()
        {
            return SoapHexBinary.XsdType;
        }

        public static implicit operator byte[](XsdSimpleHexBinary val)
        {
            return val.Value;
        }

        public static implicit operator XsdSimpleHexBinary(byte[] val)
        {
            return new XsdSimpleHexBinary(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(byte[]);
        }

        /// <summary>
        /// Any exception from decoding, including one from null input or non-hex characters,
        /// becomes a false return with result set to null.
        /// </summary>
        public static bool TryParse(string value, out XsdSimpleHexBinary result)
        {
            try
            {
                result = new XsdSimpleHexBinary(value);

                return true;
            }
            catch (Exception)
            {
                result = null;

                return false;
            }
        }

        public byte[] Value
        {
            // Both constructors store a byte array, which is what lets this cast succeed.
            get { return (byte[])base.Value; }

            set { base.Value = value; }
        }

        /// <summary>
        /// Hex text is decoded two characters per byte, so "0A1F" yields the bytes 0x0A and 0x1F.
        /// The array is returned as IList to suit the base constructor.
        /// </summary>
        protected static IList Parse(string value)
        {
            return SoapHexBinary.Parse(value).Value;
        }
    }
}
