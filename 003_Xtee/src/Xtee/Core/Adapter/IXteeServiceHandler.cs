/*
 * Handles one service call by taking a typed request and header and returning a typed response.
 */
namespace Xtee.Core.Adapter
{
    public interface IXteeServiceHandler<in TRequestType, in THeaderType, out TResponseType>
    {
        TResponseType ProcessRequest(TRequestType input, THeaderType header);
    }
}
