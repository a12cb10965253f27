/*
 * Typed handler that turns a request plus its X-Road header into a response; the in and out
 * variance lets a handler for a base request type, or one returning a derived response type, stand
 * in.
 */
using Xtee.Core.Envelope;

namespace Xtee.Core.Adapter
{
    public interface ILiteralXteeServiceHandler<in TRequestType,out TResponseType> : ILiteralServiceHandler
    {
        TResponseType ProcessRequest(TRequestType input, XRoadStandardHeader header);
    }
}
