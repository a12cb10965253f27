/*
 * A collection of producer elements keyed by Name. Each new element is built from the name it is
 * given, and GatewayConfigurationSection walks this collection to map alternate names to
 * producers.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class ProducersCollection : BaseConfigurationElementCollection<ProducerConfigElement>
    {
        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            return new ProducerConfigElement(elementName);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ProducerConfigElement)element).Name;
        }
    }
}
