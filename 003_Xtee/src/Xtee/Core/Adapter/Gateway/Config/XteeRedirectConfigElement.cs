/*
 * Configuration element for one redirect route, with five required string attributes kept in the
 * ConfigurationElement property bag. Id joins them into a single '|'-separated key, and Parse
 * turns such a key back into a new element. DestinationUri stays null until ResolveDestionationUri
 * parses DestinationUrl, so that call must come before the Uri is read.
 */
using System;
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    /// <summary>
    /// One redirect route: requests for producer.name.version from host go to destinationUrl. Name,
    /// version and host may be empty, which RedirectAddressResolver reads as "any".
    /// </summary>
    public class XteeRedirectConfigElement : ConfigurationElement, IXteeRedirectConfigElement
    {
        private const char Separator = '|';

        private Uri destinationUri;

        public XteeRedirectConfigElement() { }

        public XteeRedirectConfigElement(string producer, string name, string version, string host, string destinationUrl)
        {
            this.Producer = producer;
            this.Name = name;
            this.Version = version;
            this.Host = host;
            this.DestinationUrl = destinationUrl;
        }

        /// <summary>
        /// The five attributes joined by '|', which Parse reads back.
        /// </summary>
        public string Id
        {
            get { return string.Join(Separator.ToString(), Producer, Name, Version, Host, DestinationUrl); }
        }

        /// <summary>
        /// Reads an Id; the parts it lacks are empty.
        /// </summary>
        public static XteeRedirectConfigElement Parse(string id)
        {
            // A null id reads as empty. The limit of 5 puts everything after the fourth '|' into
            // the destination URL part, so a URL containing '|' survives. Example: "p|n" gives the
            // parts ["p","n"], and the lambda below fills Version, Host and DestinationUrl with
            // empty strings.
            var parts = (id ?? string.Empty).Split(new[] { Separator }, 5);
            Func<int, string> part = i => i < parts.Length ? parts[i] : string.Empty;
            return new XteeRedirectConfigElement(part(0), part(1), part(2), part(3), part(4));
        }

        [ConfigurationProperty("producer", IsRequired = true)]
        public string Producer
        {
            get { return (string)this["producer"]; }
            set { this["producer"] = value; }
        }

        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("version", IsRequired = true)]
        public string Version
        {
            get { return (string)this["version"]; }
            set { this["version"] = value; }
        }

        [ConfigurationProperty("host", IsRequired = true)]
        public string Host
        {
            get { return (string)this["host"]; }
            set { this["host"] = value; }
        }

        [ConfigurationProperty("destinationUrl", IsRequired = true)]
        public string DestinationUrl
        {
            get { return (string)this["destinationUrl"]; }
            set { this["destinationUrl"] = value; }
        }

        public Uri DestinationUri
        {
            get { return destinationUri; }
        }

        public void ResolveDestionationUri()
        {
            // new Uri throws UriFormatException for an empty, relative or malformed URL, and the
            // previously cached value then stays unchanged.
            destinationUri = new Uri(DestinationUrl);
        }
    }
}
