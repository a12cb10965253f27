/*
 * Configuration element for one producer: the required name attribute and a nested alternateNames
 * collection, both kept in the ConfigurationElement property bag under those attribute names.
 */
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    /// <summary>
    /// A producer and the other names it is known by.
    /// </summary>
    public class ProducerConfigElement : ConfigurationElement
    {
        public ProducerConfigElement() { }

        public ProducerConfigElement(string name)
        {
            this.Name = name;
        }

        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// Read-only; the configuration system creates the collection, so entries are added to the
        /// returned instance.
        /// </summary>
        [ConfigurationProperty("alternateNames", IsDefaultCollection = false)]
        public ProducerAlternateNameCollection ProducerAlternateNames
        {
            get { return (ProducerAlternateNameCollection)base["alternateNames"]; }
        }
    }
}
