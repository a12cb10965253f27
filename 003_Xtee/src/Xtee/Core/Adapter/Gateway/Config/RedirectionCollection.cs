/*
 * A collection of redirect entries keyed by their Id. New entries come from
 * XteeRedirectConfigElement.Parse applied to the element name. GatewayConfigurationSection exposes
 * the collection as IRedirectionCollection and validates it after loading.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;
using System;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class RedirectionCollection : BaseConfigurationElementCollection<XteeRedirectConfigElement>, IRedirectionCollection
    {
        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            return XteeRedirectConfigElement.Parse(elementName);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((XteeRedirectConfigElement)element).Id;
        }
    }
}
