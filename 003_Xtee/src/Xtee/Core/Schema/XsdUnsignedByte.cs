/*
 * Represents an XML Schema unsignedByte on top of SimpleType<byte>. Text is parsed with
 * byte.Parse, and implicit conversions go to and from byte. ToString and GetXsiType are not
 * overridden here, so they come from its base types.
 */
using System;
using Xtee.Core.Types;

namespace Xtee.Core.Schema
{
    [Serializable]
    public class XsdUnsignedByte : SimpleType<byte>
    {        
        public XsdUnsignedByte(string value)
            : base(Parse(value))
        {
        }

        public XsdUnsignedByte(byte value)
            : base(value)
        {
        }
                
        public static implicit operator byte(XsdUnsignedByte val)
        {
            return val.Value;
        }

        public static implicit operator XsdUnsignedByte( byte val)
        {
            return new XsdUnsignedByte(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(byte);
        }

        public byte Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// byte.Parse accepts only whole numbers from 0 to 255, so "255" gives 255. Input such as
        /// "256" or "-1" throws, and TryParse turns that into false.
        /// </summary>
        protected static byte Parse(string value)
        {
            return byte.Parse(value);
        }

        public static bool TryParse(string value, out XsdUnsignedByte result)
        {
            try
            {
                result = new XsdUnsignedByte(value);

                return true;
            }
            catch (Exception)
            {
                result = null;

                return false;
            }
        }
    }
}
