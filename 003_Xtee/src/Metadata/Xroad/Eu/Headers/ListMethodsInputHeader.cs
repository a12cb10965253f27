/*
 * Holds the header values of a listMethods request: client and service identifiers, a user id, a
 * message id and a protocol version, each kept in a private field behind a virtual property.
 * Headers are created empty, from all five values, or as a copy of another header. GetServiceName
 * and GetUserId derive a service name and a non-empty user id from those fields.
 */
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope.Header;
using System;


namespace Metadata.Xroad.Eu.Headers
{

    [System.Serializable()]
    public class ListMethodsInputHeader : IHeader
    {
        private global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType __client;

        private global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType __service;

        private string __userId;

        private string __id;

        private string __protocolVersion;

        /// <summary>
        /// Every field starts null and is filled later through the properties.
        /// </summary>
        public ListMethodsInputHeader()
        {
        }

        public ListMethodsInputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Values are taken through the virtual getters, so subclass overrides decide what the copy
        /// holds.
        /// </summary>
        protected ListMethodsInputHeader(ListMethodsInputHeader listMethodsInputHeader)
        {
            this.__client = listMethodsInputHeader.Client;
            this.__service = listMethodsInputHeader.Service;
            this.__userId = listMethodsInputHeader.UserId;
            this.__id = listMethodsInputHeader.Id;
            this.__protocolVersion = listMethodsInputHeader.ProtocolVersion;
        }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType Client { get{ return __client; } set { __client = value; } }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType Service { get{ return __service; } set { __service = value; } }
        public virtual string UserId { get{ return __userId; } set { __userId = value; } }
        public virtual string Id { get{ return __id; } set { __id = value; } }
        public virtual string ProtocolVersion { get{ return __protocolVersion; } set { __protocolVersion = value; } }

        public virtual string GetServiceName()
        {
            // Delegates the whole lookup to ServiceNameProvider, passing Service.
            return ServiceNameProvider.GetName(this.Service);
        }

        public virtual string GetUserId()
        {
            // Returns UserId when it has text; null or "" yields "unavailable", so callers never
            // see an empty id.
            return !String.IsNullOrEmpty(UserId) ? UserId : "unavailable";
        }

    }

}
