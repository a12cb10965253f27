/*
 * Wraps a string as an XML Schema token. Every input goes through SoapToken.Parse in the only
 * constructor, and ToString formats the value through SoapToken again. The implicit conversion
 * from string uses that same constructor, so plain strings are handled exactly like parsed ones.
 */
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Xtee.Core.Schema
{
    [Serializable]
    public class XsdToken : SimpleSoapType<string>
    {
        /// <summary>
        /// This is the only constructor, so every way of creating the type, implicit conversion
        /// included, passes through SoapToken.Parse.
        /// </summary>
        public XsdToken(string value)
            : base(Parse(value))
        {
        }
        
        public static implicit operator string(XsdToken val)
        {
            return val.Value;
        }

        public static implicit operator XsdToken(string val)
        {
            return new XsdToken(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(string);
        }

        public string Value
        {
            get { return base.Value; }

            set { base.Value = value; }
        }

        protected static string Parse(string value)
        {
            return SoapToken.Parse(value).Value;
        }

        /// <summary>
        /// Catches every exception type and reports it as false with a null result.
        /// </summary>
        public static bool TryParse(string value, out XsdToken result)
        {
            try
            {
                result = new XsdToken(value);

                return true;
            }
            catch (Exception)
            {
                result = null;

                return false;
            }
        }

        public override System.String ToString()
        {
            return new SoapToken(Value).ToString();
        }

        public override String GetXsiType()
        {
            return SoapToken.XsdType;
        }
    }
}
