/*
 * Holds the gateway configuration read from the producers and redirect elements, and answers which
 * services the gateway routes. After the framework reads the section, PostDeserialize rejects
 * duplicate redirect entries and then has each entry resolve its destination URI. A section that
 * loads without error therefore holds at most one entry per operation and host. GetMethodList
 * walks the redirect entries. When a filter is given, it first passes the filter through the
 * producers list, which turns an alternate producer name into its producer's name.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;
using System.Collections.Generic;
using System;
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class GatewayConfigurationSection : AbstractAdapterConfigurationSection, IGatewayConfiguration
    {
        /// <summary>
        /// Producers with their alternate names. Within this class they are used only to map an
        /// alternate name back to its producer.
        /// </summary>
        [ConfigurationProperty("producers", IsDefaultCollection = false)]
        public ProducersCollection Producers
        {
            get
            {
                return (ProducersCollection)base["producers"];
            }
        }

        [ConfigurationProperty("redirect", IsDefaultCollection = false)]
        public RedirectionCollection RedirectionCollection
        {
            get
            {
                return (RedirectionCollection)base["redirect"];
            }
        }

        /// <summary>
        /// The interface view of the redirect collection; this and RedirectionCollection return the
        /// same object.
        /// </summary>
        public IRedirectionCollection Redirections
        {
            get {
                return RedirectionCollection;
            }
        }

        /// <summary>
        /// Builds a text key from producer, name, version and host for every entry. For example,
        /// two entries with producer a, name b, version v1 and the same host give the same key, and
        /// the section fails to load with ConfigurationErrorsException.
        /// </summary>
        private void CheckAmbiguousSectionsInRedirectSection()
        {
            List<string> identifiers = new List<string>();

            foreach (IXteeRedirectConfigElement redirectConfig in Redirections)
            {
                string key = string.Format("Operation: {0}.{1}.{2}, Host:  {3}", redirectConfig.Producer, redirectConfig.Name, redirectConfig.Version, redirectConfig.Host);

                if (identifiers.Contains(key))
                {
                    throw new ConfigurationErrorsException(string.Format("Ambiguous section : [{0}], operation and host must be uniquely identifiable", key));
                }
                else
                    identifiers.Add(key);
            }
        }

        private void ResolveDestinationUrisInRedirectSection()
        {
            foreach (IXteeRedirectConfigElement redirectConfig in Redirections)
            {
                redirectConfig.ResolveDestionationUri();
            }
        }

        /// <summary>
        /// Ambiguity is checked before any URI is resolved, so a duplicate stops the load before
        /// ResolveDestionationUri runs on any entry.
        /// </summary>
        protected override void PostDeserialize()
        {
            CheckAmbiguousSectionsInRedirectSection();
            ResolveDestinationUrisInRedirectSection();
            base.PostDeserialize();
        }

        /// <summary>
        /// The routed services (producer.name.version as subsystem, service code and version); with
        /// forSubSystem, those of that producer or of the producer it is an alternate name of.
        /// </summary>
        public override List<XRoadServiceIdentifierType> GetMethodList(string forSubSystem)
        {
            // With producer main having the alternate name alt, both "alt" and "main" select
            // main's entries. A name that no producer lists is kept and matched as it is, and null
            // stays null.
            var producer = GetProducerName(forSubSystem);
            var types = new List<XRoadServiceIdentifierType>();
            foreach (IXteeRedirectConfigElement redirectConfig in Redirections)
            {
                // Entries without a Name are never listed. A null or empty producer after mapping
                // disables the producer filter, so every entry with a Name is returned.
                if (string.IsNullOrEmpty(redirectConfig.Name)) continue;
                if (!string.IsNullOrEmpty(producer) && redirectConfig.Producer != producer) continue;
                types.Add(new XRoadServiceIdentifierType()
                {
                    SubsystemCode = redirectConfig.Producer,
                    ServiceCode = redirectConfig.Name,
                    ServiceVersion = redirectConfig.Version
                });
            }
            return types;
        }

        /// <summary>
        /// Get collections (alternatenames) first value if there is any alternate match more than once, the first one will be returned
        /// </summary>
        /// <returns>String</returns>
        private string GetProducerName(string alternateProducerName)
        {
            // Producers and their alternate names are scanned in configuration order, so the first
            // producer listing the name decides the result.
            foreach (ProducerConfigElement e in this.Producers)
            {
                foreach (AlternateNameConfigElement ae in e.ProducerAlternateNames)
                {
                    if (ae.Value == alternateProducerName) return e.Name;
                }
            }
            return alternateProducerName;
        }

        /// <summary>
        /// Find alternate producer name from all configured serviceproviders
        /// </summary>
        /// <returns>True if alternate producer name is found</returns>
        private bool IsAlternateProducer(string producer)
        {
            foreach (ProducerConfigElement e in this.Producers)
            {
                foreach (AlternateNameConfigElement ae in e.ProducerAlternateNames)
                {
                    if (ae.Value == producer) return true;
                }
            }

            return false;
        }
    }
}
