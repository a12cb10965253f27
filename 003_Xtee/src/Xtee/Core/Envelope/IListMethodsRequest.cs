/*
 * Request for listing methods, carrying a single string body, Keha.
 */
namespace Xtee.Core.Envelope
{
    public interface IListMethodsRequest
    {
        string Keha { get; set; }
    }
}
