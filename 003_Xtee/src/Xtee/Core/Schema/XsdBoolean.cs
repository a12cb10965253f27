/*
 * Holds an xsd:boolean as a bool. Text is read and written through XmlConvert, implicit
 * conversions go to and from bool, and GetXsiType reports the schema name. The string constructor
 * parses before the base constructor runs, so bad text throws and no object is built. TryParse
 * turns that throw into false.
 */
using System;
using System.Xml;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdBoolean : SimpleSoapType<bool> {
        public XsdBoolean(string value) : base(Parse(value))
        {
        }

        public XsdBoolean(bool value) : base(value)
        {
        }

        public static implicit operator bool(XsdBoolean val)
        {
            return val.Value;
        }

        public static implicit operator XsdBoolean(bool val)
        {
            return new XsdBoolean(val);
        }

        public static Type GetRuntimeType() {
            return typeof(bool);
        }

        public bool Value
        {
            get { return base.Value;}
            set { base.Value = value;}
        }

        /// <summary>
        /// XmlConvert accepts the XML lexical forms, so "1" reads as true and ToString later writes
        /// it back as "true".
        /// </summary>
        protected new static bool Parse(string value) {
            return XmlConvert.ToBoolean(value);
        }

        public static bool TryParse(string value, out XsdBoolean result)
        {
            try
            {
                result = new XsdBoolean(value);
                return true;
            } catch(Exception )
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return XmlConvert.ToString(Value);
        }

        public override string GetXsiType()
        {
            return "boolean";
        }

    }
}
