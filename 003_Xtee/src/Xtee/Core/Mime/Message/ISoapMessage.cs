/*
 * A SOAP message with attachments. It holds headers, the envelope and attachment files, adds
 * attachments with a transfer encoding and attachment type, finds them by content ID, and sets the
 * boundary and envelope content ID.
 */
using System.IO;
using Xtee.Core.Attachments;

namespace Xtee.Core.Mime.Message
{
    public interface ISoapMessage : IMessage
    {
        MessageHeaders Headers { get; }
        MultipartFile[] Attachments { get; }
        bool HandleOnlyEnvelope { get; set; }
        SoapAttachmentBody AddAttachment(TransferEncoding transferEncoding, MultipartFile attachmentInfo, AttachmentType attachmentType);
        /// <summary>
        /// Same as the overload above, except that the caller supplies the content ID for the new
        /// attachment.
        /// </summary>
        SoapAttachmentBody AddAttachment(TransferEncoding transferEncoding, MultipartFile attachmentInfo, string ContentID, AttachmentType attachmentType);
        void SetBoundaryName(string boundaryName);
        void SetEnvelope(Stream envelopeData);
        /// <summary>
        /// Takes a file name and returns a stream.
        /// </summary>
        Stream Save(string filename);
        /// <summary>
        /// Looks up an attachment by its content ID; the result is a MultipartFile.
        /// </summary>
        MultipartFile GetAttachment(string contentid);
        Stream GetEnvelope();
        void SetEnvelopeContentID(string envelopeCID);
    }
}
