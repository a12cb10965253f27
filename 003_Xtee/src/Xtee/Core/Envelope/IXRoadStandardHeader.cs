/*
 * X-Road header adding consumer, producer and issue; UserId, Id and Service are redeclared with
 * setters, hiding the read-only IHeader members.
 */
namespace Xtee.Core.Envelope
{
    public interface IXRoadStandardHeader : IHeader
    {

        string Consumer { get; set; }
        string Producer { get; set; }
        string UserId { get; set; }
        string Id { get; set; }
        string Service { get; set; }
        string Issue { get; set; }
    }
}
