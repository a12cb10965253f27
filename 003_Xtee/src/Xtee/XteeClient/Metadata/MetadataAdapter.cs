/*
 * Calls the two X-Road metadata services, allowedMethods and listMethods, through an IXteeCommand.
 * Each call builds an input header from the command's Configuration client and user id, a fresh
 * nonce as the id, the protocol version (default "4.0") and a service identifier. It then executes
 * a SoapEnvelope and casts the response body to the expected type. The parameterless constructor
 * uses an XteeCommand over a new Configuration. The command can be swapped later, and its
 * Configuration is read at call time.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Xml;

using Metadata.Xroad.Eu.Headers;
using Metadata.Xroad.Eu.Messages;

using Xtee.Core;
using Xtee.Core.Client;
using Xtee.Core.Client.Config;
using ListMethodsResponse = Metadata.Xroad.Eu.Messages.ListMethodsResponse;
using Xtee.Core.Envelope;
using Xtee.Core.Services.Description;
using Xtee.Core.Utils;
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.XteeClient.Metadata {

	public class MetadataAdapter
	{
        private string _protocolVersion = "4.0";
        private IXteeCommand _xteeCommand;

        public MetadataAdapter(): this(new XteeCommand(new Configuration())) {

        }

        public MetadataAdapter(IXteeCommand command) {
            this._xteeCommand = command;
        }

        /// <summary>
        /// Each read returns a new object with object type SERVICE and empty instance, member
        /// class, member code and subsystem code. Setting ServiceCode on one copy therefore never
        /// affects another call.
        /// </summary>
        public virtual XRoadServiceIdentifierType Service
        {
            get {
                return new XRoadServiceIdentifierType()
                       {
                           ObjectType = (XRoadObjectType) "SERVICE",
                           XRoadInstance = "", MemberClass = "", MemberCode = "", SubsystemCode = ""
                       };
            }
        }

        public virtual string ProtocolVersion {
            get { return _protocolVersion; }
            set { _protocolVersion = value; }
        }

        public virtual IXteeCommand XteeCommand {
            get { return _xteeCommand; }
            set { this._xteeCommand = value; }
        }
        public virtual AllowedMethodsResponse AllowedMethods() {

            AllowedMethodsInputHeader header = new AllowedMethodsInputHeader();
            header.Client = _xteeCommand.Configuration.Client;
            // Each request gets a new nonce as its message id.
            header.Id = StringUtils.GenerateNonce();
            header.ProtocolVersion = ProtocolVersion;
            header.Service = this.Service;
            // This sets the code on the instance already stored in the header; reading
            // this.Service again would return a different, blank object.
            header.Service.ServiceCode = "allowedMethods";
            header.Service.ServiceVersion = null;
            header.UserId = _xteeCommand.Configuration.UserId;
            // The envelope gets the name meta in the metadata namespace, a list with id in the
            // identifiers namespace, the operation name, the header and an empty request body.
            var response = _xteeCommand.Execute(new SoapEnvelope(new XmlQualifiedName("meta", "http://metadata.x-road.eu/"),
                                                                   new List<XmlQualifiedName> {
                                                                                                  new XmlQualifiedName(
                                                                                                      "id", "http://x-road.eu/xsd/identifiers"),
                                                                   },
                                                                   "allowedMethods",
                                                                   header,
                                                                   new AllowedMethods()));
            // The cast throws InvalidCastException if the returned body is of a different type.
            return (AllowedMethodsResponse) response.Body;
        }

        public virtual ListMethodsResponse ListMethods() {

            ListMethodsInputHeader header = new ListMethodsInputHeader();
            header.Client = _xteeCommand.Configuration.Client;
            header.Id = StringUtils.GenerateNonce();
            header.ProtocolVersion = ProtocolVersion;
            header.Service = this.Service;
            // listMethods is built the same way as allowedMethods; only the service code,
            // operation name and message types differ.
            header.Service.ServiceCode = "listMethods";
            header.Service.ServiceVersion = null;
            header.UserId = _xteeCommand.Configuration.UserId;
            var response = _xteeCommand.Execute(new SoapEnvelope(new XmlQualifiedName("meta", "http://metadata.x-road.eu/"),
                                                                   new List<XmlQualifiedName> {
                                                                                                  new XmlQualifiedName(
                                                                                                      "id", "http://x-road.eu/xsd/identifiers"),
                                                                   },
                                                                   "listMethods",
                                                                   header,
                                                                   new ListMethods()));
            // As in AllowedMethods, a body of another type makes this cast throw.
            return (ListMethodsResponse) response.Body;
        }

   }
}
#pragma warning restore 1591
