/*
 * Builds the client settings once, in the constructor, from the client.configuration section, so
 * every later read is of a plain property. A missing section throws ConfigurationErrorsException.
 * Empty strings become null for ProxyURL, UserId and Issue. The client identifier is a subsystem
 * when a subsystem code is given and a member otherwise. A certificate is looked up only when a
 * thumbprint is set, so Certificate is null otherwise.
 */
using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core.Services;

namespace Xtee.Core.Client.Config
{
    /// <summary>
    /// The client's settings, read when constructed from the client.configuration section
    /// (ClientConfigurationSection) of the application's configuration file.
    /// </summary>
    public class Configuration : IXteeClientConfiguration
    {
        public const string SectionName = "client.configuration";
        /// <summary>
        /// Static, so it is shared by all instances and concurrent constructors fetch the section
        /// one at a time.
        /// </summary>
        private static readonly object syncRoot = new object();

        public Configuration()
        {
            ClientConfigurationSection section;
            lock (syncRoot)
            {
                section = (ClientConfigurationSection)Adapter.Config.BaseConfigurator.GetApplicationSection(SectionName);
            }
            if (section == null)
                throw new ConfigurationErrorsException("Unable to find configuration section -> " + SectionName + " from  configuration file!");

            // new Uri throws UriFormatException when the value is not an absolute URI, so a bad
            // proxy setting fails construction.
            ProxyURL = string.IsNullOrEmpty(section.ProxyURL) ? null : new Uri(section.ProxyURL);
            // Example: an empty SubsystemCode gives a MEMBER identifier of instance, member class
            // and member code, while a set SubsystemCode adds it as a fifth part and makes the
            // type SUBSYSTEM.
            Client = string.IsNullOrEmpty(section.SubsystemCode)
                ? new XRoadClientIdentifierType(XRoadObjectType.MEMBER, section.XRoadInstance, section.MemberClass, section.MemberCode)
                : new XRoadClientIdentifierType(XRoadObjectType.SUBSYSTEM, section.XRoadInstance, section.MemberClass, section.MemberCode, section.SubsystemCode);
            UserId = NullIfEmpty(section.UserId);
            Issue = NullIfEmpty(section.Issue);
            Timeout = section.Timeout;
            HandleResponseOnHttpWebException = section.HandleResponseOnHttpWebException;
            if (!string.IsNullOrEmpty(section.CertificateThumbprint))
                Certificate = CertificateLocator.Locate(section.CertificateThumbprint);
            MappingAssemblies = section.MappingAssemblies.ToStringArray();
            Storage = new Storage(section.MessagePathFormat, section.StoreMessages, section.MessageStore, section.TemporaryStorage);
        }

        public string[] MappingAssemblies { get; set; }
        public Uri ProxyURL { get; set; }
        public XRoadClientIdentifierType Client { get; private set; }
        public string UserId { get; set; }
        public string Issue { get; set; }
        public int Timeout { get; set; }
        public bool HandleResponseOnHttpWebException { get; set; }
        public X509Certificate2 Certificate { get; private set; }
        public Storage Storage { get; private set; }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
