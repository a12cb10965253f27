using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Xtee.Core.Schema {
    /// <summary>
    /// Maps the built-in XSD and SOAP-ENC type names to their wrapper classes in this namespace, and
    /// a wrapper class to the runtime type it holds.
    /// </summary>
    public static class TypeMappings {

        private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
        private const string SoapEncNamespace = "http://schemas.xmlsoap.org/soap/encoding";

        private static readonly Dictionary<string, Type> XsdTypes = new Dictionary<string, Type> {
            {"anyType", typeof(XsdAnyType)}, {"anySimpleType", typeof(XsdAnySimpleType)},
            {"string", typeof(XsdString)}, {"normalizedString", typeof(XsdNormalizedString)}, {"token", typeof(XsdToken)},
            {"language", typeof(XsdLanguage)}, {"Name", typeof(XsdName)}, {"NCName", typeof(XsdNCName)},
            {"NMTOKEN", typeof(XsdNMTOKEN)}, {"NMTOKENS", typeof(XsdNMTOKENS)}, {"ID", typeof(XsdID)},
            {"IDREF", typeof(XsdIDREF)}, {"IDREFS", typeof(XsdIDREFS)}, {"ENTITY", typeof(XsdENTITY)},
            {"ENTITIES", typeof(XsdENTITIES)}, {"QName", typeof(XsdQName)}, {"NOTATION", typeof(XsdNOTATION)},
            {"anyURI", typeof(XsdAnyUri)}, {"boolean", typeof(XsdBoolean)}, {"decimal", typeof(XsdDecimal)},
            {"integer", typeof(XsdInteger)}, {"nonPositiveInteger", typeof(XsdNonPositiveInteger)},
            {"negativeInteger", typeof(XsdNegativeInteger)}, {"nonNegativeInteger", typeof(XsdNonNegativeInteger)},
            {"positiveInteger", typeof(XsdPositiveInteger)}, {"long", typeof(XsdLong)}, {"int", typeof(XsdInt)},
            {"short", typeof(XsdShort)}, {"byte", typeof(XsdByte)}, {"unsignedByte", typeof(XsdUnsignedByte)},
            {"float", typeof(XsdFloat)}, {"double", typeof(XsdDouble)}, {"duration", typeof(XsdDuration)},
            {"dateTime", typeof(XsdDateTime)}, {"date", typeof(XsdDate)}, {"time", typeof(XsdTime)},
            {"gDay", typeof(XsdDay)}, {"gMonth", typeof(XsdMonth)}, {"gMonthDay", typeof(XsdMonthDay)},
            {"base64Binary", typeof(XsdBase64Binary)}, {"hexBinary", typeof(XsdSimpleHexBinary)}
        };

        private static readonly Dictionary<string, Type> SoapEncTypes = new Dictionary<string, Type> {
            {"base64", typeof(SOAPBase64)}, {"base64Binary", typeof(SOAPBase64Binary)}, {"int", typeof(SOAPInt)}
        };

        /// <summary>
        /// A SOAP-ENC name without a SOAP wrapper of its own takes the wrapper of the XSD type of the
        /// same name. A trailing slash of the namespace is ignored.
        /// </summary>
        public static Type GetXsdType(string name, string ns) {
            Type type;
            ns = ns.TrimEnd('/');
            if (ns == XsdNamespace && XsdTypes.TryGetValue(name, out type))
                return type;
            if (ns == SoapEncNamespace && (SoapEncTypes.TryGetValue(name, out type) || XsdTypes.TryGetValue(name, out type)))
                return type;
            return null;
        }

        public static Type GetXsdType(XmlQualifiedName qualifiedName) {
            return GetXsdType(qualifiedName.Name, qualifiedName.Namespace);
        }

        /// <summary>
        /// The type returned by the wrapper's own static GetRuntimeType(), or null for a type that
        /// declares none.
        /// </summary>
        public static Type GetRuntimeType(Type wrapper) {
            MethodInfo method = wrapper.GetMethod("GetRuntimeType", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            return method == null ? null : (Type)method.Invoke(null, null);
        }
    }
}
