/*
 * An X-Road message header with client and service identifiers, a message id and a protocol
 * version. It also has methods that return the service name and the user id.
 */
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.Core.Envelope.Header
{
    public interface IHeader
    {
        XRoadClientIdentifierType Client { get; set; }
        XRoadServiceIdentifierType Service { get; set; }
        string Id { get; set; }
        string ProtocolVersion { get; set; }
        string GetServiceName();
        string GetUserId();
    }
}
