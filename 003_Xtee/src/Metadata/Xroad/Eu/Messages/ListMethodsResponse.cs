/*
 * Holds the body of a listMethods response as a list of service identifiers, which its serializer
 * writes and reads as serviceCode elements.
 */
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;


namespace Metadata.Xroad.Eu.Messages
{

    [System.Serializable()]
    public class ListMethodsResponse 
    {
        /// <summary>
        /// Begins as an empty list, so a default instance passes the serializer's null check and
        /// writes an empty wrapper.
        /// </summary>
        private System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> __listMethodsResponse0 = new System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();

        public ListMethodsResponse()
        {
        }

        /// <summary>
        /// Stores the caller's list as is; passing null leaves the property null.
        /// </summary>
        public ListMethodsResponse(System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> listMethodsResponse0)
        {
            this.__listMethodsResponse0 = listMethodsResponse0;
        }

        protected ListMethodsResponse(ListMethodsResponse listMethodsResponse)
        {
            // Both instances end up pointing at one List object, so changes through either are
            // seen by both.
            this.__listMethodsResponse0 = listMethodsResponse.ListMethodsResponse0;
        }
        public virtual System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> ListMethodsResponse0 { get{ return __listMethodsResponse0; } set { __listMethodsResponse0 = value; } }
    }
}
