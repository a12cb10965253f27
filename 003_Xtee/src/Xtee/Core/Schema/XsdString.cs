/*
 * Holds a plain string with implicit conversions to and from string. The constructor does no
 * parsing, so the text is stored exactly as passed.
 */
using System;

using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdString:SimpleType<string> {

        public XsdString(string value):base(value)
        {
        }
        

        public static implicit operator string(XsdString val)
        {
            return val.Value;
        }

        public static implicit operator XsdString(string val)
        {
            return new XsdString(val);
        }

        public static Type GetRuntimeType() {
            return typeof(string);
        }

        public string Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Returns the input unchanged; the constructor does not call it.
        /// </summary>
        protected new static string Parse(string value) {
            return value;
        }

        /// <summary>
        /// No parsing happens here, so the outcome rests entirely on the base constructor accepting
        /// the string.
        /// </summary>
        public static bool TryParse(string value, out XsdString result)
        {
            try
            {
                result = new XsdString(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
