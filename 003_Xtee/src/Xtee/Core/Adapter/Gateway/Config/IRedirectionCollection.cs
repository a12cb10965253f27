using System.Collections;

namespace Xtee.Core.Adapter.Gateway.Config
{
    /// <summary>
    /// The configured redirections, each an IXteeRedirectConfigElement.
    /// </summary>
    public interface IRedirectionCollection : IEnumerable
    {
    }
}
