/*
 * Holds the header values of a listMethods response: client, service, user id, message id and
 * protocol version as on the request, plus a request hash. The hash is the nested RequestHashType,
 * an XsdString that runs the inherited Validate when built from a string. It converts implicitly
 * to and from System.String. One public constructor takes the hash and another omits it; the
 * protected constructor copies all six values from another header.
 */
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope.Header;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;


namespace Metadata.Xroad.Eu.Headers
{

    [System.Serializable()]
    public class ListMethodsOutputHeader : IHeader
    {
        private global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType __client;

        private global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType __service;

        private string __userId;

        private string __id;

        private string __protocolVersion;

        /// <summary>
        /// Remains null unless set by the six-argument constructor, the copy constructor or the
        /// setter.
        /// </summary>
        private RequestHashType __requestHash;

        public ListMethodsOutputHeader()
        {
        }

        public ListMethodsOutputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion, RequestHashType requestHash)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
            this.__requestHash = requestHash;
        }

        /// <summary>
        /// Omits the hash, so RequestHash stays null after this constructor.
        /// </summary>
        public ListMethodsOutputHeader(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType client, global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType service, string userId, string id, string protocolVersion)
        {
            this.__client = client;
            this.__service = service;
            this.__userId = userId;
            this.__id = id;
            this.__protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Reads through the virtual getters and shares the same RequestHashType object with the
        /// source instead of creating a new one.
        /// </summary>
        protected ListMethodsOutputHeader(ListMethodsOutputHeader listMethodsOutputHeader)
        {
            this.__client = listMethodsOutputHeader.Client;
            this.__service = listMethodsOutputHeader.Service;
            this.__userId = listMethodsOutputHeader.UserId;
            this.__id = listMethodsOutputHeader.Id;
            this.__protocolVersion = listMethodsOutputHeader.ProtocolVersion;
            this.__requestHash = listMethodsOutputHeader.RequestHash;
        }

        [System.Serializable()]
        public class RequestHashType : XsdString
        {

            /// <summary>
            /// Validate runs once the base has stored the value; a failure propagates out of the
            /// constructor.
            /// </summary>
            public RequestHashType(System.String value)
                : base(value)
            {
                Validate();
            }

            /// <summary>
            /// Uses string.Empty and skips Validate entirely.
            /// </summary>
            public RequestHashType()
                : base(string.Empty)
            {
            }

            /// <summary>
            /// Swallows any exception from the constructor and reports it as false with result set
            /// to null.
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
                // A null argument throws NullReferenceException because Value is read without a
                // check.
                return value.Value;
            }

            public static implicit operator RequestHashType(System.String value)
            {
                // Null stays null instead of becoming an empty hash; non-null strings pass through
                // the validating constructor and may throw.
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
            // The service name is whatever ServiceNameProvider returns for Service.
            return ServiceNameProvider.GetName(this.Service);
        }

        public virtual string GetUserId()
        {
            // Gives "unavailable" when UserId is null or empty, otherwise UserId itself.
            return !String.IsNullOrEmpty(UserId) ? UserId : "unavailable";
        }

    }

}
