/*
 * Extends the adapter configuration with the set of redirections a gateway uses.
 */
using Xtee.Core.Adapter.Config;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public interface IGatewayConfiguration : IAdapterConfiguration
    {
        IRedirectionCollection Redirections { get; }
    }
}
