/*
 * Typed handler mapping a request and its StandardHeader to a response.
 */
using Xtee.Core.Envelope;


namespace Xtee.Core.Adapter
{
    public interface IXteeServiceHandler<in TRequestType,out TResponseType>
    {
        TResponseType ProcessRequest(TRequestType input, StandardHeader header);
    }
}
