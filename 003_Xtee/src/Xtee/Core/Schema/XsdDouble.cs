using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Xtee.Core.Types;
namespace Xtee.Core.Schema {
    /// <summary>
    /// Wraps a double. This type defines no schema type name or wire formatting of its own.
    /// </summary>
    [Serializable]
    public class XsdDouble:SimpleType<double> {

        public XsdDouble(string value):base(Parse(value))
        {
        }

        public XsdDouble(double value) : base(value)
        {
        }

        /// <summary>
        /// Throws NullReferenceException when given a null wrapper.
        /// </summary>
        public static implicit operator double(XsdDouble val)
        {
            return val.Value;
        }

        public static implicit operator XsdDouble(double val)
        {
            return new XsdDouble(val);
        }

        public static Type GetRuntimeType() {
            return typeof(double);
        }

        public double Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Uses the current culture, so "1.5" may parse differently or fail on systems that use ','
        /// as the decimal separator.
        /// </summary>
        protected static double Parse(string value) {
            return double.Parse(value);
        }

        /// <summary>
        /// Any failure yields false with a null result.
        /// </summary>
        public static bool TryParse(string value, out XsdDouble result)
        {
            try
            {
                result = new XsdDouble(value);
                return true;
            } catch(Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
