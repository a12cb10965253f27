/*
 * One attachment part: headers set up at construction from the file's MIME type, the transfer
 * encoding and a content id, plus a MultipartFile holding the content. Save writes the headers
 * when asked, then streams the file through BodyInfo.Encode, so the encoding is applied only on
 * output. SoapMessage creates these both for added attachments and for parts it reads, replacing
 * the headers in the second case.
 */
using System;
using System.IO;
using Xtee.Core.Attachments;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// An attachment part of a SOAP message: its MIME headers (Content-ID, Content-Type,
    /// Content-Transfer-Encoding) and the attached file, written in the declared transfer encoding.
    /// </summary>
    public class SoapAttachmentBody : IMessageBodyPart
    {
        public SoapAttachmentBody(TransferEncoding transferEncoding, MultipartFile attachment, string contentId, AttachmentType attachmentType)
        {
            TransferEncoding = transferEncoding;
            Attachment = attachment;
            AttachmentType = attachmentType;
            BodyInfo = new BodyInfo(transferEncoding);
            MessageHeaders = new MessageHeaders();
            MessageHeaders["Content-Type"] = attachment.MimeType;
            MessageHeaders["Content-Transfer-Encoding"] = ToHeaderValue(transferEncoding);
            // Brackets are stripped and added back once, so "abc" and "<abc>" both become "<abc>".
            MessageHeaders["Content-ID"] = "<" + contentId.TrimStart('<').TrimEnd('>') + ">";
        }

        public TransferEncoding TransferEncoding { get; private set; }
        public AttachmentType AttachmentType { get; private set; }
        public MultipartFile Attachment { get; private set; }
        public MessageHeaders MessageHeaders { get; set; }
        public IBodyInfo BodyInfo { get; set; }

        public Memory Size
        {
            // The length of the stored file, not of the encoded output; base64 output is about a
            // third larger.
            get { return new Memory(Attachment.Length); }
        }

        public FileInfo MessageFile
        {
            // Null when the file does not exist.
            get { return Attachment.Exists ? new FileInfo(Attachment.FullName) : null; }
        }

        public void SetBody(Stream body)
        {
            var buffer = new MemoryStream();
            body.CopyTo(buffer);
            // The whole stream is buffered in memory and replaces the attachment; MessageHeaders,
            // Content-Type included, stay as they were.
            Attachment = MultipartFile.Create(buffer.ToArray());
        }

        public void Save(Stream output)
        {
            Save(output, false);
        }

        public void Save(Stream outputStream, bool includeHeaders)
        {
            if (includeHeaders)
                MessageHeaders.WriteTo(outputStream);
            using (var content = Attachment.OpenRead())
            {
                BodyInfo.Encode(content, outputStream);
            }
        }

        public object Clone()
        {
            // MemberwiseClone shares Attachment and BodyInfo with the original; only the header
            // collection is copied.
            var clone = (SoapAttachmentBody) MemberwiseClone();
            clone.MessageHeaders = new MessageHeaders();
            clone.MessageHeaders.Add(MessageHeaders);
            return clone;
        }

        public void Dispose()
        {
        }

        static string ToHeaderValue(TransferEncoding encoding)
        {
            switch (encoding)
            {
                case TransferEncoding.QuotedPrintable: return "quoted-printable";
                case TransferEncoding.Base64: return "base64";
                case TransferEncoding._7bit: return "7bit";
                case TransferEncoding._8bit: return "8bit";
                default: return "binary";
            }
        }
    }
}
