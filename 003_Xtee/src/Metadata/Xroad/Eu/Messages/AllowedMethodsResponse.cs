/*
 * Holds the body of an allowedMethods response as a list of service identifiers, which its
 * serializer writes and reads as serviceCode elements.
 */
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;


namespace Metadata.Xroad.Eu.Messages
{

    [System.Serializable()]
    public class AllowedMethodsResponse 
    {
        /// <summary>
        /// Starts as an empty list, so a default instance passes the serializer's null check and
        /// writes an empty wrapper element.
        /// </summary>
        private System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> __allowedMethodsResponse0 = new System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();

        public AllowedMethodsResponse()
        {
        }

        /// <summary>
        /// Keeps the caller's list instance; a null argument leaves the property null.
        /// </summary>
        public AllowedMethodsResponse(System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> allowedMethodsResponse0)
        {
            this.__allowedMethodsResponse0 = allowedMethodsResponse0;
        }

        protected AllowedMethodsResponse(AllowedMethodsResponse allowedMethodsResponse)
        {
            // The copy shares the same List object, so adding to one instance's list changes the
            // other's.
            this.__allowedMethodsResponse0 = allowedMethodsResponse.AllowedMethodsResponse0;
        }
        public virtual System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> AllowedMethodsResponse0 { get{ return __allowedMethodsResponse0; } set { __allowedMethodsResponse0 = value; } }
    }
}
