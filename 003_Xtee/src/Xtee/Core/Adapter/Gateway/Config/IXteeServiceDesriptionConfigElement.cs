/*
 * Declares a configuration element with one required attribute, location.
 */
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public interface IXteeServiceDesriptionConfigElement
    {
        [ConfigurationProperty("location", IsRequired = true)]
        string Location { get; set; }

    }
}
