/*
 * Holds the header values of an allowedMethods request: client and service identifiers, a user id,
 * a message id and a protocol version. Each value sits in a private field behind a virtual
 * property. A header is built empty for later filling, from all five values at once, or by copying
 * another header. GetServiceName and GetUserId turn those values into a name and a user id for
 * IHeader consumers.
 */
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope.Header;
using System;


namespace Metadata.Xroad.Eu.Headers
{

    [System.Serializable()]
    public class AllowedMethodsInputHeader : IHeader
    {
        private global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType __client;

        private global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType __service;

        private string __userId;

        private string __id;

        private string __protocolVersion;

        /// <summary>
        /// Leaves every field null until the properties are assigned.
        /// </summary>
        public AllowedMethodsInputHeader()
        {
        }

        public AllowedMethodsInputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Reads the source through its virtual properties, so a subclass that overrides a getter
        /// changes what the copy receives.
        /// </summary>
        protected AllowedMethodsInputHeader(AllowedMethodsInputHeader allowedMethodsInputHeader)
        {
            this.__client = allowedMethodsInputHeader.Client;
            this.__service = allowedMethodsInputHeader.Service;
            this.__userId = allowedMethodsInputHeader.UserId;
            this.__id = allowedMethodsInputHeader.Id;
            this.__protocolVersion = allowedMethodsInputHeader.ProtocolVersion;
        }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType Client { get{ return __client; } set { __client = value; } }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType Service { get{ return __service; } set { __service = value; } }
        public virtual string UserId { get{ return __userId; } set { __userId = value; } }
        public virtual string Id { get{ return __id; } set { __id = value; } }
        public virtual string ProtocolVersion { get{ return __protocolVersion; } set { __protocolVersion = value; } }

        public virtual string GetServiceName()
        {
            // The name comes entirely from ServiceNameProvider applied to Service; no logic of its
            // own is added here.
            return ServiceNameProvider.GetName(this.Service);
        }

        public virtual string GetUserId()
        {
            // Null and empty both fall back to the literal "unavailable": an unset UserId gives
            // "unavailable", while "abc" is returned unchanged.
            return !String.IsNullOrEmpty(UserId) ? UserId : "unavailable";
        }

    }

}
