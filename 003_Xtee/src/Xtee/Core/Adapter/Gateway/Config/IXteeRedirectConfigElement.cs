/*
 * Declares one redirect entry read from configuration, with five required string attributes:
 * producer, name, version, host and destination URL.
 */
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public interface IXteeRedirectConfigElement
    {
        [ConfigurationProperty("producer", IsRequired = true)]
        string Producer { get; set; }

        [ConfigurationProperty("name", IsRequired = true)]
        string Name { get; set; }

        [ConfigurationProperty("version", IsRequired = true)]
        string Version { get; set; }

        [ConfigurationProperty("host", IsRequired = true)]
        string Host { get; set; }

        [ConfigurationProperty("destinationUrl", IsRequired = true)]
        string DestinationUrl { get; set; }

        /// <summary>
        /// Has no configuration attribute and only a getter, so it is not read from the config file
        /// like the other members.
        /// </summary>
        System.Uri DestinationUri { get; }

        void ResolveDestionationUri();
    }
}
