/*
 * Shape of a SOAP fault: code, string, actor and an untyped detail object.
 */
using System.Web.Services.Protocols;

namespace Xtee.Core.Envelope
{
    public interface IFault
    {
        string Faultcode { get; set; }
        string Faultstring { get; set; }
        string Faultactor { get; set; }
        object Detail { get; set; }
    }
}
