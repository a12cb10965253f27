/*
 * Restricts an XsdString to eight X-Road object kinds, exposed as string constants, and rejects
 * any other value when built from a string. The string constructor runs the inherited Validate,
 * then compares the value with the constants and stores the match in _annotation. TryParse and the
 * implicit conversion from string both go through that constructor, so they share its checks.
 */
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;
using Xtee.Core.Adapter.Service;


namespace Xroad.Eu.Xsd.Identifiers
{
    [System.Serializable()]
    public class XRoadObjectType : XsdString
    {

        public const string MEMBER = "MEMBER";

        public const string SUBSYSTEM = "SUBSYSTEM";

        public const string SERVER = "SERVER";

        public const string GLOBALGROUP = "GLOBALGROUP";

        public const string LOCALGROUP = "LOCALGROUP";

        public const string SECURITYCATEGORY = "SECURITYCATEGORY";

        public const string SERVICE = "SERVICE";

        public const string CENTRALSERVICE = "CENTRALSERVICE";

        public XRoadObjectType(System.String value)
            : base(value)
        {
            // Validate runs first, so a value it rejects never reaches the enumeration check.
            Validate();

            string annotation = null;

            // Comparison is ordinal and case-sensitive: "MEMBER" matches, while "member" falls
            // through every branch and throws.
            if (Value == MEMBER) {
                annotation = MEMBER;
            }

            if (Value == SUBSYSTEM) {
                annotation = SUBSYSTEM;
            }

            if (Value == SERVER) {
                annotation = SERVER;
            }

            if (Value == GLOBALGROUP) {
                annotation = GLOBALGROUP;
            }

            if (Value == LOCALGROUP) {
                annotation = LOCALGROUP;
            }

            if (Value == SECURITYCATEGORY) {
                annotation = SECURITYCATEGORY;
            }

            if (Value == SERVICE) {
                annotation = SERVICE;
            }

            if (Value == CENTRALSERVICE) {
                annotation = CENTRALSERVICE;
            }

            // annotation is still null only when no constant matched, which is the one path to
            // XteeSimpleTypeValidationException.
            if (annotation != null){
                _annotation = annotation;
            }else{
                throw new XteeSimpleTypeValidationException(string.Format("Enumeration on [{0}] does not allow value : [{1}] ",GetType().Name, Value.ToString()));
            }

        }

        /// <summary>
        /// Stores an empty value without calling Validate or the enumeration check, so the result
        /// matches none of the constants.
        /// </summary>
        public XRoadObjectType()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Catches every exception, so a Validate failure and an unknown value both return false
        /// with a null result.
        /// </summary>
        public static bool TryParse(System.String value, out XRoadObjectType result)
        {
            try
            {
                result = new XRoadObjectType(value);
                return true;
            }
            catch (System.Exception) 
            {
                result = null;
                return false;
            }
        }

        public static implicit operator System.String(XRoadObjectType value)
        {
            // A null argument throws NullReferenceException because Value is read unconditionally.
            return value.Value;
        }

        public static implicit operator XRoadObjectType(System.String value)
        {
            // Null converts to null; any other string must equal one of the constants, or the
            // conversion throws.
            if (value == null)
            {
                return null;
            }

            return new XRoadObjectType(value);
        }

    }

}
