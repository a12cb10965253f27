/*
 * Names the two SOAP attachment mechanisms that code can choose between: SwaRef and MTOM.
 */
namespace Xtee.Core.Attachments
{
    public enum AttachmentType
    {
        SwaRef,
        Mtom
    }
}
