/*
 * Tells whether a type is one of the built-in numeric types, looking through Nullable<T> to its
 * underlying type.
 */
using System;

namespace Xtee.CodeDom
{
    public static class TypeExtensions
    {
        public static bool IsNumeric(this Type type)
        {
            var typeCode = Type.GetTypeCode(type);
            switch (typeCode)
            {
                case TypeCode.Object:
                    // Nullable types report TypeCode.Object, so int? would be missed without this
                    // unwrapping; here it returns true. Char, bool and other object types return
                    // false.
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        return IsNumeric(Nullable.GetUnderlyingType(type));
                    }
                    return false;

                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;

                default:
                    return false;
            }
        }
    }
}
