/*
 * Holds an xsd:QName both as a string in the base type and as a SoapQName wrapper that exposes its
 * Key, Name and Namespace parts. SoapQName parses the text first, the base receives the wrapper's
 * formatted string, and ToString always reads from the wrapper.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    [Serializable]
    public class XsdQName:SimpleType<string> {
        /// <summary>
        /// Kept alongside the base string; the part properties read and write this object.
        /// </summary>
        private SoapQName wrapper;

        public XsdQName(string value):this(SoapQName.Parse(value))
        {

        }

        public XsdQName(SoapQName wrapper):base(wrapper.ToString())
        {
            this.wrapper = wrapper;
        }

        public override string ToString()
        {
            return wrapper.ToString();
        }

        public string Value
        {
            get { return base.Value; }
            // The wrapper is reparsed from the new text, while the base keeps the text as given
            // rather than the wrapper's formatted form.
            set { wrapper = SoapQName.Parse( value); base.Value = value; }
        }

        protected new static string Parse(string value) {
            return SoapQName.Parse(value).ToString();
        }

        
        /// <summary>
        /// Setting Key, Name or NameSpace changes only the wrapper, so ToString shows the change
        /// while Value keeps its earlier string.
        /// </summary>
        public string Key
        {
            get { return wrapper.Key; }
            set { wrapper.Key = value; }
        }


        public string Name
        {
            get { return wrapper.Name; }
            set { wrapper.Name = value; }
        }

        public string NameSpace
        {
            get { return wrapper.Namespace; }
            set { wrapper.Namespace = value; }
        }


        public static implicit operator string(XsdQName val)
        {
            return val.Value;
        }

        public static implicit operator XsdQName(string val)
        {
            return new XsdQName(val);
        }

        public static Type GetRuntimeType() {
            return typeof(string);
        }

        public static bool TryParse(string value, out XsdQName result)
        {
            try
            {
                result = new XsdQName(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
