/*
 * Runs a request envelope and returns the response envelope. It exposes its client configuration
 * and accepts added interceptors and a fault-detail serializer.
 */
using Xtee.Core.Envelope;

namespace Xtee.Core.Client
{
    public interface IXteeCommand
    {
        IXteeClientConfiguration Configuration { get; }
        ISoapEnvelope Execute(ISoapEnvelope requestEnvelope);
        void Add(ICommandInterceptor interceptor);
        void Set(IFaultDetailSerializer faultDetailSerializer);
    }
}
