/*
 * Empty abstract layer between the adapter service section and the common adapter section.
 */
using Xtee.Core.Adapter.Config;

namespace Xtee.Core.Adapter.Service.Config
{
    public abstract class AbstractAdapterServiceConfigurationSection : AbstractAdapterConfigurationSection
    {
        protected AbstractAdapterServiceConfigurationSection()
        {
        }
    }
}
