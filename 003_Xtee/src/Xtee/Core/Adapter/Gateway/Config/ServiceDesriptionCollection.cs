/*
 * A collection of service description elements keyed by Location, so elements are told apart only
 * by their location text. A new element starts with the name it is given as its location.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class ServiceDesriptionCollection : BaseConfigurationElementCollection<XteeServiceDesriptionConfigElement>, IServiceDesriptionCollection
    {

        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            return new XteeServiceDesriptionConfigElement(elementName);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((XteeServiceDesriptionConfigElement)element).Location;
        }

    }
}
