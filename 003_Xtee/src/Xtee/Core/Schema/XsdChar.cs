/*
 * Holds a single char taken from text, with implicit conversions to and from char. The string
 * constructor extracts the character before the base constructor runs, and TryParse reports any
 * failure there as false with a null result.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdChar:SimpleType<char> {

        public XsdChar(string value):base(Parse(value))
        {
        }

        public XsdChar(char value) : base(value)
        {
        }

        public static implicit operator char(XsdChar val)
        {
            return val.Value;
        }

        public static implicit operator XsdChar(char val)
        {
            return new XsdChar(val);
        }

        public static Type GetRuntimeType() {
            return typeof(char);
        }

        public char Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Only the first character is kept, so "abc" becomes 'a'. An empty string throws on the
        /// index, and TryParse catches that.
        /// </summary>
        protected static char Parse(string value) {
            return value[0] ;
        }

        public static bool TryParse(string value, out XsdChar result)
        {
            try
            {
                result = new XsdChar(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
