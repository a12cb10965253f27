using System.Security.Cryptography.X509Certificates;
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.Core.Client
{
    /// <summary>
    /// Adds client call settings to the shared X-tee configuration. The client header identity and
    /// the certificate are read-only here, so whatever implements this contract must supply them.
    /// Everything else can be set. The contract does not fix the unit of Timeout.
    /// </summary>
    public interface IXteeClientConfiguration : IXteeConfiguration
    {
        /// <summary>
        /// Contains custom type mapping assemblies. 
        /// </summary>
        string[] MappingAssemblies { get; set; }

        /// <summary>
        /// Provides the value of the relevant X-tee configuration setting
        /// </summary>
        System.Uri ProxyURL { get; set; }

        /// <summary>
        /// Contains reference to client data to be sent in header of an X-tee call
        /// </summary>
        XRoadClientIdentifierType Client { get; }

        /// <summary>
        /// Provides the value of the relevant X-tee configuration setting
        /// </summary>
        string UserId { get; set; }

        /// <summary>
        /// Provides the value of the relevant X-tee configuration setting
        /// </summary>
        string Issue { get; set; }

        /// <summary>
        /// X-tee call timeout
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Determines whether responses with error messages are considered the same as regular responses.
        /// </summary>
        bool HandleResponseOnHttpWebException { get; set; }
        
        /// <summary>
        /// Contains reference to a client certificate to be used in X-tee secure calls.
        /// </summary>
        X509Certificate2 Certificate { get; }
    }
}
