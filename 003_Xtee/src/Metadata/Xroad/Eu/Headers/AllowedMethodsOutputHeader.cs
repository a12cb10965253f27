/*
 * Holds the header values of an allowedMethods response: the same client, service, user id,
 * message id and protocol version as the request header, plus a request hash. The hash is the
 * nested RequestHashType, an XsdString whose string constructor runs the inherited Validate. It
 * converts implicitly to and from plain strings. Two public constructors differ only in whether
 * the hash is supplied, and the protected one copies another header. GetServiceName and GetUserId
 * derive their values the same way as on the input header.
 */
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope.Header;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;


namespace Metadata.Xroad.Eu.Headers
{

    [System.Serializable()]
    public class AllowedMethodsOutputHeader : IHeader
    {
        private global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType __client;

        private global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType __service;

        private string __userId;

        private string __id;

        private string __protocolVersion;

        /// <summary>
        /// Stays null unless the six-argument constructor, the copy constructor or the property
        /// setter assigns it.
        /// </summary>
        private RequestHashType __requestHash;

        public AllowedMethodsOutputHeader()
        {
        }

        public AllowedMethodsOutputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion, RequestHashType requestHash)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
            this.__requestHash = requestHash;
        }

        /// <summary>
        /// Leaves RequestHash null; only the six-argument form sets it.
        /// </summary>
        public AllowedMethodsOutputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Copies all six values through the virtual getters, so an overriding getter alters the
        /// copy, and the RequestHashType object itself is shared rather than duplicated.
        /// </summary>
        protected AllowedMethodsOutputHeader(AllowedMethodsOutputHeader allowedMethodsOutputHeader)
        {
            this.__client = allowedMethodsOutputHeader.Client;
            this.__service = allowedMethodsOutputHeader.Service;
            this.__userId = allowedMethodsOutputHeader.UserId;
            this.__id = allowedMethodsOutputHeader.Id;
            this.__protocolVersion = allowedMethodsOutputHeader.ProtocolVersion;
            this.__requestHash = allowedMethodsOutputHeader.RequestHash;
        }

        [System.Serializable()]
        public class RequestHashType : XsdString
        {

            /// <summary>
            /// Validate runs after the base constructor stores the value, and any exception it
            /// throws leaves the constructor.
            /// </summary>
            public RequestHashType(System.String value)
                : base(value)
            {
                Validate();
            }

            /// <summary>
            /// Stores an empty string and never calls Validate, so this instance goes unchecked.
            /// </summary>
            public RequestHashType()
                : base(string.Empty)
            {
            }

            /// <summary>
            /// Every exception from construction is caught, not only validation failures, and is
            /// reported as false with a null result.
            /// </summary>
            public static bool TryParse(System.String value, out RequestHashType result)
            {
                try
                {
                    result = new RequestHashType(value);
                    return true;
                }
                catch (System.Exception) 
                {
                    result = null;
                    return false;
                }
            }

            public static implicit operator System.String(RequestHashType value)
            {
                // Reads Value from the argument directly, so converting a null RequestHashType to
                // string throws NullReferenceException.
                return value.Value;
            }

            public static implicit operator RequestHashType(System.String value)
            {
                // A null string becomes a null hash rather than an empty one; any other string
                // goes through the validating constructor and may throw.
                if (value == null)
                {
                    return null;
                }

                return new RequestHashType(value);
            }

        }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType Client { get{ return __client; } set { __client = value; } }
        public virtual global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType Service { get{ return __service; } set { __service = value; } }
        public virtual string UserId { get{ return __userId; } set { __userId = value; } }
        public virtual string Id { get{ return __id; } set { __id = value; } }
        public virtual string ProtocolVersion { get{ return __protocolVersion; } set { __protocolVersion = value; } }
        public virtual RequestHashType RequestHash { get{ return __requestHash; } set { __requestHash = value; } }

        public virtual string GetServiceName()
        {
            // Delegates to ServiceNameProvider with the Service identifier.
            return ServiceNameProvider.GetName(this.Service);
        }

        public virtual string GetUserId()
        {
            // Null or empty UserId gives "unavailable"; any other value is returned as set.
            return !String.IsNullOrEmpty(UserId) ? UserId : "unavailable";
        }

    }

}
