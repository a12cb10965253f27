/*
 * Validates values wrapped by AbstractSimpleType against schema-style facets and exposes part of
 * IConvertible over them. SimpleType<T> checks a scalar's pattern, text length, digits after the
 * decimal comma and value bounds. It stops at the first failing facet and throws an exception for
 * it. SimpleTypeArray<T> checks only the element count of a collection value. A facet left null is
 * skipped.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Xtee.Core.Types
{


    [Serializable]
    public abstract class SimpleType<T> : AbstractSimpleType<T>, IConvertible where T : IComparable
    {
        protected SimpleType(T value)
            : base(value)
        {
            // Records the runtime type, which can be narrower than T; GetTypeCode maps it by its
            // simple name.
            this.valueType = value.GetType();
        }

        /// <summary>
        /// Checks run in this order: pattern, exact length, decimal places, maximum length, minimum
        /// length, then the four value bounds.
        /// </summary>
        protected override void Validate()
        {
            // A schema pattern matches the whole value, so it is anchored at both ends.
            if (Pattern != null && !Regex.IsMatch(_value.ToString(), "^(?:" + Pattern + ")$"))
            {
                throw new XteeSimpleTypePatternMismatchException(string.Format("Vaartus: [{0}] , ei vasta patternile : \"{1}\"", _value.ToString(), Pattern));
            }
            // Length facets measure ToString() of the value, so the decimal 12.50m counts as five
            // characters.
            if (PikkusVordne != null)
            {
                if (!_value.ToString().Length.Equals(PikkusVordne))
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema võrdne : [{1}] -ga", _value.ToString(), PikkusVordne));
                }
            }
            if (Komakohti != null)
            {
                // The et-EE culture writes a comma as the decimal separator, so 12.345m becomes
                // "12,345", which has three digits after the comma, and a Komakohti of 2 makes it
                // throw. A value whose text has no comma, such as 12, passes whatever Komakohti
                // is.
                if (((IConvertible)_value).ToString(new CultureInfo("et-EE")).Contains(","))
                {
                    var length = ((IConvertible)_value).ToString(new CultureInfo("et-EE")).Split(new char[] { ',' })[1].Length;
                    if (length != Komakohti) throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  kohtade arve peale koma peab olema olema võrdne : [{1}] -ga", _value.ToString(), Komakohti));
                }

            }

            // Length limits are inclusive: with PikkusVaiksemVordneKui 5, "abcde" passes and
            // "abcdef" throws.
            if (PikkusVaiksemVordneKui != null)
            {
                if (_value.ToString().Length > PikkusVaiksemVordneKui)
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema väiksem või võrdne [{1}] -ga ", _value.ToString(), PikkusVaiksemVordneKui));
                }
            }
            if (PikkusSuuremVõrdneKui != null)
            {
                if (_value.ToString().Length < PikkusSuuremVõrdneKui)
                {

                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema suurem või võrdne [{1}] -ga ", _value.ToString(), PikkusSuuremVõrdneKui));
                }
            }
            if (VaiksemKui != null)
            {


                // Bounds are compared with T's CompareTo. VaiksemKui and SuuremKui are strict, so
                // a value equal to either bound throws.
                if (_value.CompareTo(VaiksemKui) >= 0)
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartus [{0}]  peab olema väiksem kui [{1}]", _value.ToString(), VaiksemKui));
                }
            }
            if (VaiksemVordneKui != null)
            {

                // Throws only when the value compares greater than VaiksemVordneKui: with a bound
                // of 10, the values 10 and 9 pass and 11 fails.
                if (_value.CompareTo(VaiksemVordneKui) != 0 && !(_value.CompareTo(VaiksemVordneKui) < 0))
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartus [{0}]  peab olema väiksem või võrdne [{1}] -ga ", _value.ToString(), VaiksemVordneKui));
                }
            }
            if (SuuremKui != null)
            {

                if (_value.CompareTo(SuuremKui) <= 0)
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartus [{0}]  peab olema suurem kui [{1}]", _value.ToString(), SuuremKui));
                }
            }
            if (SuuremVordneKui != null)
            {

                // Throws only when the value compares less than SuuremVordneKui: with a bound of
                // 10, the values 10 and 11 pass and 9 fails.
                if (_value.CompareTo(SuuremVordneKui) <= 0 && _value.CompareTo(SuuremVordneKui) != 0)
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartus [{0}]  peab olema suurem või võrdne [{1}] -ga ", _value.ToString(), SuuremVordneKui));
                }
            }

        }


        private Type valueType;

        /// <summary>
        /// Runtime types not named here, such as DateTime or Int64, report TypeCode.Object.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            switch (this.valueType.Name) { case "String": return TypeCode.String; case "Decimal": return TypeCode.Decimal; case "Int32": return TypeCode.Int32; default: return TypeCode.Object; }
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Parses the value's string form under the current culture; the provider argument is not
        /// used.
        /// </summary>
        public DateTime ToDateTime(IFormatProvider provider)
        {
            return DateTime.Parse(_value.ToString());
        }

        /// <summary>
        /// Also parses the string form under the current culture and ignores the provider.
        /// </summary>
        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(_value.ToString());
        }

        public double ToDouble(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public short ToInt16(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int ToInt32(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public long ToInt64(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Requires the wrapped value itself to implement IConvertible; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return ((IConvertible)_value).ToString(provider);
        }

        /// <summary>
        /// Returns the wrapped value's own text rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    /// <summary>
    /// Applies length facets to the number of elements by casting the value to ICollection. When
    /// any length facet is set, T must implement ICollection or the cast throws
    /// InvalidCastException.
    /// </summary>
    public abstract class SimpleTypeArray<T> : AbstractSimpleType<T>
    {

        protected SimpleTypeArray(T value)
            : base(value) { }

        protected override void Validate()
        {
            // Each check runs only when its limit is set and compares the element count with the
            // limit's Value; a three-item list with PikkusVordne 2 throws.
            if (!PikkusVordne.Equals(null))
            {
                if (!((System.Collections.ICollection)(object)_value).Count.Equals(PikkusVordne.Value))
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema võrdne : [{1}] -ga", _value.ToString(), PikkusVordne.Value));
                }
            }
            if (!PikkusVaiksemVordneKui.Equals(null))
            {
                if (((System.Collections.ICollection)(object)_value).Count > PikkusVaiksemVordneKui.Value)
                {
                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema väiksem või võrdne [{1}] -ga ", _value.ToString(), PikkusVaiksemVordneKui.Value));
                }
            }
            if (!PikkusSuuremVõrdneKui.Equals(null))
            {
                if (((System.Collections.ICollection)(object)_value).Count < PikkusSuuremVõrdneKui.Value)
                {

                    throw new XteeSimpleTypeValidationException(string.Format("Vaartuse [{0}]  pikkus peab olema suurem või võrdne [{1}] -ga ", _value.ToString(), PikkusSuuremVõrdneKui.Value));
                }
            }
        }
    }
}
