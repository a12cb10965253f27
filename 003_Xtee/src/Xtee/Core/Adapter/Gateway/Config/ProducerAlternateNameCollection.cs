/*
 * A collection of a producer's alternate names. Each new element is built from the name passed in,
 * and the element's Value is its key, so elements are identified by their name text.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class ProducerAlternateNameCollection : BaseConfigurationElementCollection<AlternateNameConfigElement>
    {
        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            return new AlternateNameConfigElement(elementName);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((AlternateNameConfigElement)element).Value;
        }
    }
}
