/*
 * Joins the adapter and Xtee settings and adds the collection of operations that the service
 * exposes.
 */
using Xtee.Core.Adapter.Config;

namespace Xtee.Core.Adapter.Service.Config
{
    public interface IAdapterServiceConfiguration : IAdapterConfiguration, IXteeConfiguration
    {
         IOperationCollection Operations { get; }
    }
}
