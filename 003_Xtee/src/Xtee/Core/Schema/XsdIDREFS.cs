/*
 * Holds an xsd:IDREFS, a whitespace-separated list of references, as one unsplit string. It is
 * read through the SoapIdrefs helper, formatted with a new SoapIdrefs and typed from
 * SoapIdrefs.XsdType. The string constructor parses first, and TryParse turns any exception into
 * false and null. The implicit string conversion also constructs, so it can throw as well.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdIDREFS:SimpleSoapType<string> {

        public XsdIDREFS(string value):base(Parse(value))
        {
        }

        public static implicit operator string(XsdIDREFS val)
        {
            return val.Value;
        }

        public static implicit operator XsdIDREFS(string val)
        {
            return new XsdIDREFS(val);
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
        /// The whole list stays one string, so a caller that needs the single references must split
        /// it itself.
        /// </summary>
        protected new static string Parse(string value) {
            return SoapIdrefs.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdIDREFS result)
        {
            try
            {
                result = new XsdIDREFS(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapIdrefs(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapIdrefs.XsdType;
        }
    }
}
