using System.Collections;

namespace Xtee.Core.Adapter.Gateway.Config
{
    /// <summary>
    /// The configured service descriptions, each an IXteeServiceDesriptionConfigElement.
    /// </summary>
    public interface IServiceDesriptionCollection : IEnumerable
    {
    }
}
