/*
 * Wraps XML Schema simple types as typed values, mostly handing parsing, range checks and text
 * formatting to the matching classes in System.Runtime.Remoting.Metadata.W3cXsd2001. Each wrapper
 * follows one pattern. A string constructor runs a static Parse, and a typed constructor stores a
 * CLR value, sometimes after passing it through the W3cXsd2001 class. Implicit operators convert
 * to and from that CLR value, GetRuntimeType reports its type, and TryParse turns any constructor
 * exception into false with a null result. Types built on SimpleSoapType or SimpleSoapArrayType
 * also supply ToString and GetXsiType, giving the lexical form and the XSD type name.
 */
using System;
using System.Collections;
using System.Globalization;

using Xtee.Core.Types;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using log4net;
using Xtee.Core;


namespace Xtee.Core.Schema
{

    /// <summary>
    /// Base for values held as an IList (byte arrays in the classes below) that must supply their
    /// own lexical form and XSD type name.
    /// </summary>
    [Serializable]
    public abstract class SimpleSoapArrayType : SimpleTypeArray<IList>
    {
        /// <summary>
        /// Abstract here so each concrete array type must give its own lexical form.
        /// </summary>
        public abstract string ToString();
        public abstract string GetXsiType();

        protected SimpleSoapArrayType(IList value)
            : base(value) { }

        /// <summary>
        /// Indexes the underlying list, so for a byte array a read returns a boxed byte and a write
        /// needs a value of the element type.
        /// </summary>
        public object this[int index]
        {
            get { return Value[index]; }
            set { Value[index] = value; }
        }
    }

    /// <summary>
    /// XSD nonPositiveInteger (zero or negative) stored as a decimal.
    /// </summary>
    [Serializable]
    public class NonPostiveInteger : SimpleSoapType<decimal>
    {
        public NonPostiveInteger(string value)
            : base(Parse(value)) { }
        /// <summary>
        /// Passing the value through SoapNonPositiveInteger applies that class's range rule to
        /// values given in code, not only to parsed text.
        /// </summary>
        public NonPostiveInteger(decimal value)
            : base(new SoapNonPositiveInteger(value).Value)
        {
        }

        public static implicit operator decimal(NonPostiveInteger val)
        {
            return val.Value;
        }
        /// <summary>
        /// Goes through the decimal constructor, so an implicit conversion is checked the same way
        /// as an explicit construction.
        /// </summary>
        public static implicit operator NonPostiveInteger(decimal val)
        {
            return new NonPostiveInteger(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(decimal);
        }

        /// <summary>
        /// Any exception from parsing or range checking becomes false with a null result; the
        /// exception itself is dropped.
        /// </summary>
        public static bool TryParse(string value, out NonPostiveInteger result)
        {
            try
            {
                result = new NonPostiveInteger(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            // Formats through SoapNonPositiveInteger so the text matches what Parse accepts.
            return new SoapNonPositiveInteger(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapNonPositiveInteger.XsdType;
        }

        protected static decimal Parse(string value)
        {
            return SoapNonPositiveInteger.Parse(value).Value;
        }
    }

    /// <summary>
    /// Base for scalar XSD values that must produce their own lexical form and XSD type name; T
    /// must be IComparable.
    /// </summary>
    [Serializable]
    public abstract class SimpleSoapType<T> : SimpleType<T>
        where T : IComparable
    {
        public abstract string ToString();
        public abstract string GetXsiType();

        protected SimpleSoapType(T value) : base(value) { }
    }

    /// <summary>
    /// Base64 bytes reported under the XSD type name "base64"; parsing and formatting match
    /// SOAPBase64Binary and XsdBase64Binary, only the reported name differs.
    /// </summary>
    [Serializable]
    public class SOAPBase64 : SimpleSoapArrayType
    {
        public SOAPBase64(string value) : base(Parse(value)) { }
        /// <summary>
        /// The bytes pass through SoapBase64Binary and its Value is stored as the IList.
        /// </summary>
        public SOAPBase64(byte[] data) 
            : base(new SoapBase64Binary(data).Value) { 
        }

        /// <summary>
        /// The getter casts the stored IList back to byte[]; this setter only ever stores byte
        /// arrays.
        /// </summary>
        public byte[] Value
        {
            get { return (byte[])base.Value; }
            set { base.Value = value; }
        }

        public static implicit operator byte[](SOAPBase64 val)
        {
            return val.Value;
        }
        public static implicit operator SOAPBase64(byte[] val)
        {
            return new SOAPBase64(val);
        }

        public override string ToString()
        {
            return new SoapBase64Binary(Value).ToString();
        }

        public override string GetXsiType()
        {
            return "base64";
        }

        public static Type GetRuntimeType()
        {
            return typeof(byte[]);
        }

        /// <summary>
        /// Decodes base64 text through SoapBase64Binary, so malformed text throws from the
        /// constructor and TryParse returns false.
        /// </summary>
        protected static IList Parse(string value)
        {
            return SoapBase64Binary.Parse(value).Value;
        }

        public static bool TryParse(string value, out SOAPBase64 result)
        {
            try
            {
                result = new SOAPBase64(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
    }

    /// <summary>
    /// Same storage and parsing as SOAPBase64, but reports the type name "base64Binary".
    /// </summary>
    [Serializable]
    public class SOAPBase64Binary : SimpleSoapArrayType
    {
        public SOAPBase64Binary(string value) : base(Parse(value)) { }
        public SOAPBase64Binary(byte[] data)
            : base(new SoapBase64Binary(data).Value) { 
        }

        public byte[] Value
        {
            get { return (byte[])base.Value; }
            set { base.Value = value; }
        }

        public static implicit operator byte[](SOAPBase64Binary val)
        {
            return val.Value;
        }
        public static implicit operator SOAPBase64Binary(byte[] val)
        {
            return new SOAPBase64Binary(val);
        }

        public override string ToString()
        {
            return new SoapBase64Binary(Value).ToString();
        }

        public override string GetXsiType()
        {
            return "base64Binary";
        }

        public static Type GetRuntimeType()
        {
            return typeof(byte[]);
        }

        protected static IList Parse(string value)
        {
            return SoapBase64Binary.Parse(value).Value;
        }

        public static bool TryParse(string value, out SOAPBase64Binary result)
        {
            try
            {
                result = new SOAPBase64Binary(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }

    /// <summary>
    /// 32-bit integer built on SimpleType directly, so it defines no GetXsiType or lexical override
    /// of its own.
    /// </summary>
    [Serializable]
    public class SOAPInt : SimpleType<int>
    {
        public SOAPInt(string value) : base(Parse(value)) { }

        public int Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }
        public SOAPInt(int value) : base(value) { }

        public static implicit operator SOAPInt(XsdInt val)
        {
            return (SOAPInt)val.Value;
        }
        public static implicit operator SOAPInt(int val)
        {
            return new SOAPInt(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(int);
        }

        /// <summary>
        /// int.Parse uses the current culture and throws on empty, non-numeric or out-of-range
        /// text; "3000000000" exceeds Int32 and throws OverflowException.
        /// </summary>
        protected static int Parse(string value)
        {
            return int.Parse(value);
        }

        public static bool TryParse(string value, out SOAPInt result)
        {
            try
            {
                result = new SOAPInt(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }//SOAPInt

    /// <summary>
    /// Holds any IComparable value.
    /// </summary>
    [Serializable]
    public class XsdAnySimpleType : SimpleType<IComparable>
    {
        public XsdAnySimpleType(IComparable value)
            : base(value) { }

        public static Type GetRuntimeType()
        {
            return typeof(IComparable);
        }

        /// <summary>
        /// Returns the text unchanged, since a string is itself IComparable.
        /// </summary>
        protected static IComparable Parse(string value)
        {
            return value;
        }

    }

    [Serializable]
    public class XsdAnyType : SimpleType<string>
    {
        /// <summary>
        /// The object passes through ToString(object), which maps null to an empty string, so the
        /// stored value is never null from this constructor.
        /// </summary>
        public XsdAnyType(object value)
            : base(ToString(value)) { }
        private static string ToString(object value)
        {
            if (value == null)
                return string.Empty;
            return value.ToString();
        }
        public XsdAnyType(string value) : base(value) { }

        public static Type GetRuntimeType()
        {
            return typeof(object);
        }

        public static bool TryParse(string value, out XsdAnyUri result)
        {
            try
            {
                result = new XsdAnyUri(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        protected static string Parse(string value)
        {
            return value;
        }
    }


    [Serializable]
    public class XsdAnyUri : SimpleSoapType<string>
    {
        /// <summary>
        /// The text is run through SoapAnyUri before it is stored, so values it rejects never reach
        /// the base.
        /// </summary>
        public XsdAnyUri(string value) : base(Parse(value)) { }

        public static implicit operator string(XsdAnyUri val)
        {
            return val.Value;
        }
        public static implicit operator XsdAnyUri(string val)
        {
            return new XsdAnyUri(val);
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
            return SoapAnyUri.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdAnyUri result)
        {
            try
            {
                result = new XsdAnyUri(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// Formats through SoapAnyUri so the output uses the same rules as Parse.
        /// </summary>
        public override string ToString()
        {
            return new SoapAnyUri(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapAnyUri.XsdType;
        }

    }

    /// <summary>
    /// Base64 binary data reported under SoapBase64Binary.XsdType.
    /// </summary>
    [Serializable]
    public class XsdBase64Binary : SimpleSoapArrayType
    {
        public XsdBase64Binary(string value) : base(Parse(value)) { }
        public XsdBase64Binary(byte[] data)
            : base(new SoapBase64Binary(data).Value) { 
        }

        public byte[] Value
        {
            get { return (byte[])base.Value; }
            set { base.Value = value; }
        }

        public static implicit operator byte[](XsdBase64Binary val)
        {
            return val.Value;
        }
        public static implicit operator XsdBase64Binary(byte[] val)
        {
            return new XsdBase64Binary(val);
        }

        public override string ToString()
        {
            return new SoapBase64Binary(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapBase64Binary.XsdType;
        }

        public static Type GetRuntimeType()
        {
            return typeof(byte[]);
        }

        protected static IList Parse(string value)
        {
            return SoapBase64Binary.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdBase64Binary result)
        {
            try
            {
                result = new XsdBase64Binary(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }


    /// <summary>
    /// Signed 8-bit XSD byte, range -128 to 127.
    /// </summary>
    [Serializable]
    public class XsdByte : SimpleType<sbyte>
    {
        public XsdByte(string value) : base(Parse(value)) { }
        public XsdByte(sbyte value) : base(value) { }

        public static implicit operator sbyte(XsdByte val)
        {
            return val.Value;
        }
        public static implicit operator XsdByte(sbyte val)
        {
            return new XsdByte(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(sbyte);
        }

        public sbyte Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }


        /// <summary>
        /// sbyte.Parse accepts "127" but throws OverflowException for "200", so TryParse returns
        /// false for it.
        /// </summary>
        protected static sbyte Parse(string value)
        {
            return sbyte.Parse(value);
        }

        public static bool TryParse(string value, out XsdByte result)
        {
            try
            {
                result = new XsdByte(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }

    /// <summary>
    /// XSD date stored as a DateTime and checked, parsed and formatted through SoapDate.
    /// </summary>
    [Serializable]
    public class XsdDate : SimpleSoapType<DateTime>
    {
        /// <summary>
        /// Removes every trailing 'Z' and nothing else, so "abcZZ" becomes "abc" while numeric
        /// offsets such as "+02:00" stay; null or empty input comes back unchanged.
        /// </summary>
        public static string RemoveTimeZoneIfExists(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.TrimEnd('Z');
        }

        public XsdDate(string value) : base(Parse(value)) { }

        /// <summary>
        /// The DateTime passes through SoapDate, and that class's Value is what gets stored.
        /// </summary>
        public XsdDate(DateTime dateTime) : base(new SoapDate(dateTime).Value) { }


        public static implicit operator DateTime(XsdDate val)
        {
            return val.Value;
        }

        public static implicit operator XsdDate(DateTime val)
        {
            return new XsdDate(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(DateTime);
        }
        public DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// The Z suffix is stripped before SoapDate parses, so text carrying that marker is parsed
        /// as if it had none.
        /// </summary>
        protected static DateTime Parse(string value)
        {
            return SoapDate.Parse(RemoveTimeZoneIfExists(value)).Value;
        }

        public static bool TryParse(string value, out XsdDate result)
        {
            try
            {
                result = new XsdDate(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapDate(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapDate.XsdType;
        }

    }

    /// <summary>
    /// XSD dateTime built on SimpleType directly, so GetXsiType here is a plain method, not an
    /// override.
    /// </summary>
    [Serializable]
    public class XsdDateTime : SimpleType<DateTime>
    {
        /// <summary>
        /// Chains to the DateTime constructor after parsing, so both paths store the value the same
        /// way.
        /// </summary>
        public XsdDateTime(string value) : this(Parse(value)) { }
        public XsdDateTime(DateTime value) : base(value) { }

        protected static DateTime Parse(string value)
        {
            // Strips trailing Z with the same helper as XsdDate; SoapDateTime.Parse returns a
            // DateTime directly, unlike SoapDate.Parse, whose result exposes Value.
            return SoapDateTime.Parse(XsdDate.RemoveTimeZoneIfExists(value));
        }

        public override string ToString()
        {
            // Always writes seven fractional-second digits in invariant culture with no zone
            // designator, so a time of 12:30 prints as "12:30:00.0000000" after the date part.
            return Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
        }

        public string GetXsiType()
        {
            return SoapDateTime.XsdType;
        }

        public static implicit operator DateTime(XsdDateTime val)
        {
            return val.Value;
        }

        public static implicit operator XsdDateTime(DateTime val)
        {
            return new XsdDateTime(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(DateTime);
        }
        public DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        public static bool TryParse(string value, out XsdDateTime result)
        {
            try
            {
                result = new XsdDateTime(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }

    /// <summary>
    /// XSD gDay value stored as a DateTime, parsed and formatted through SoapDay.
    /// </summary>
    [Serializable]
    public class XsdDay : SimpleSoapType<DateTime>
    {
        public XsdDay(string value) : base(Parse(value)) { }
        /// <summary>
        /// The DateTime passes through SoapDay, and that class's Value is what gets stored.
        /// </summary>
        public XsdDay(DateTime dateTime) : base(new SoapDay(dateTime).Value) { }

        public static implicit operator DateTime(XsdDay val)
        {
            return val.Value;
        }

        public static implicit operator XsdDay(DateTime val)
        {
            return new XsdDay(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(DateTime);
        }
        public DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        protected static DateTime Parse(string value)
        {
            return SoapDay.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdDay result)
        {
            try
            {
                result = new XsdDay(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapDay(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapDay.XsdType;
        }
    }



    [Serializable]
    public class XsdDouble : SimpleType<double>
    {
        /// <summary>
        /// One en-US culture shared by Parse and ToString so the text does not depend on the
        /// machine's culture: "1.5" reads as one and a half, and "1,5" reads as 15 because the
        /// comma is taken as a thousands separator.
        /// </summary>
        static CultureInfo culture = new CultureInfo("en-US");
        public XsdDouble(string value) : base(Parse(value)) { }
        public XsdDouble(double value) : base(value) { }

        public static implicit operator double(XsdDouble val)
        {
            return (double)val.Value;
        }

        public static implicit operator XsdDouble(double val)
        {
            return new XsdDouble(val);
        }

        public static Type GetRuntimeType()
        {
            return typeof(double);
        }

        /// <summary>
        /// Passes the shared en-US culture to the culture-taking ToString overload instead of using
        /// the machine's culture.
        /// </summary>
        public override string ToString()
        {
            return ToString(culture);
        }


        public double Value
        {
            get { return (double)base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// double.Parse throws on empty or non-numeric text, which TryParse reports as false.
        /// </summary>
        protected static double Parse(string value)
        {
            return double.Parse(value, culture);
        }

        public static bool TryParse(string value, out XsdDouble result)
        {
            try
            {
                result = new XsdDouble(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

    }



    /// <summary>
    /// XSD ENTITIES value kept as a single string, parsed and formatted through SoapEntities.
    /// </summary>
    [Serializable]
    public class XsdENTITIES : SimpleSoapType<string>
    {
        public XsdENTITIES(string value) : base(Parse(value)) { }

        public static implicit operator string(XsdENTITIES val)
        {
            return val.Value;
        }
        public static implicit operator XsdENTITIES(string val)
        {
            return new XsdENTITIES(val);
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

        /// <summary>
        /// SoapEntities.Parse checks the text, and its Value is the string that is stored.
        /// </summary>
        protected static string Parse(string value)
        {
            return SoapEntities.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdENTITIES result)
        {
            try
            {
                result = new XsdENTITIES(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapEntities(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapEntities.XsdType;
        }

    }

    /// <summary>
    /// XSD ENTITY value kept as a string, parsed and formatted through SoapEntity.
    /// </summary>
    [Serializable]
    public class XsdENTITY : SimpleSoapType<string>
    {
        public XsdENTITY(string value) : base(Parse(value)) { }

        public static implicit operator string(XsdENTITY val)
        {
            return val.Value;
        }
        public static implicit operator XsdENTITY(string val)
        {
            return new XsdENTITY(val);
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

        /// <summary>
        /// SoapEntity.Parse checks the text, and its Value is the string that is stored.
        /// </summary>
        protected static string Parse(string value)
        {
            return SoapEntity.Parse(value).Value;
        }

        public static bool TryParse(string value, out XsdENTITY result)
        {
            try
            {
                result = new XsdENTITY(value);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        public override string ToString()
        {
            return new SoapEntity(Value).ToString();
        }

        public override string GetXsiType()
        {
            return SoapEntity.XsdType;
        }

    }
}
