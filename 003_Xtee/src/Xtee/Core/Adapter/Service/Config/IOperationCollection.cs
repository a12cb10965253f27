/*
 * An enumerable set of configured operations, used to pick a processor object for an envelope, to
 * create a service instance by name, or to empty the set.
 */
using System.Collections;
using Xtee.Core.Envelope;

namespace Xtee.Core.Adapter.Service.Config
{
    public interface IOperationCollection : IEnumerable
    {
        object GetRequestProcessorService(ISoapEnvelope envelope);
        object CreateServiceInstance(string name);
        void Clear();
    }
}
