/*
 * Builds, saves and parses SOAP messages with attachments. A new message has only the envelope as
 * a text/xml body. The first AddAttachment swaps Body for a MultipartMessageBody that shares
 * Headers, with the envelope as its first part. UpdateContentType rewrites Content-Type after
 * every change of body kind, boundary or envelope id. LoadMessage replaces Headers, envelope and
 * Body from a byte stream, splitting multipart content on boundary lines and passing each part to
 * ReadPart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xtee.Core.Attachments;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// A SOAP message: the envelope alone as a text/xml body or, once it has attachments, a
    /// multipart/related body whose root part (start=) is the envelope. Attachments read from a
    /// message are decoded into temporary files of the Storage and stay readable after Dispose.
    /// </summary>
    public class SoapMessage : ISoapMessage
    {
        /// <summary>
        /// The root part; LoadMessage rebuilds it, and its Content-ID is what start= names.
        /// </summary>
        private SoapEnvelopeBody envelope;
        /// <summary>
        /// Random per instance, so it is unlikely to occur in the content; LoadMessage or
        /// SetBoundaryName replaces it.
        /// </summary>
        private string boundaryName = "MIME_boundary_" + Guid.NewGuid().ToString("N");

        public SoapMessage(Storage storage)
        {
            Storage = storage;
            Headers = new MessageHeaders();
            envelope = new SoapEnvelopeBody(NewContentId());
            Body = envelope;
            UpdateContentType();
        }

        /// <summary>
        /// The stream holds the message headers, the empty line and the body, as
        /// MessageHeaders.ToByteArray writes them.
        /// </summary>
        public SoapMessage(Stream headersAndBody, Storage storage) : this(storage)
        {
            LoadMessage(headersAndBody);
        }

        public Storage Storage { get; private set; }
        public IMessageBodyPart Body { get; set; }
        public MessageHeaders Headers { get; private set; }
        public bool HandleOnlyEnvelope { get; set; }

        public MultipartFile[] Attachments
        {
            // Empty while the body is not multipart; otherwise the attachment files in part order.
            get { return AttachmentParts().Select(part => part.Attachment).ToArray(); }
        }

        public SoapAttachmentBody AddAttachment(TransferEncoding transferEncoding, MultipartFile attachmentInfo, AttachmentType attachmentType)
        {
            return AddAttachment(transferEncoding, attachmentInfo, NewContentId(), attachmentType);
        }

        public SoapAttachmentBody AddAttachment(TransferEncoding transferEncoding, MultipartFile attachmentInfo, string ContentID, AttachmentType attachmentType)
        {
            var part = new SoapAttachmentBody(transferEncoding, attachmentInfo, ContentID, attachmentType);
            // Only the first attachment converts the body. The multipart shares Headers, so later
            // header changes show in both.
            if (!(Body is IMultipartMessageBody))
            {
                var multipart = new MultipartMessageBody(boundaryName, Headers);
                multipart.MimeParts.Add(envelope);
                Body = multipart;
            }
            ((IMultipartMessageBody) Body).MimeParts.Add(part);
            UpdateContentType();
            return part;
        }

        public void SetBoundaryName(string boundaryName)
        {
            this.boundaryName = boundaryName;
            // While the body is not multipart, the name is kept for the multipart that the next
            // AddAttachment creates.
            var multipart = Body as MultipartMessageBody;
            if (multipart != null)
                multipart.MimeBoundary = boundaryName;
            UpdateContentType();
        }

        public void SetEnvelope(Stream envelopeData)
        {
            envelope.SetBody(envelopeData);
        }

        /// <summary>
        /// Writes the message headers and the body to the file and returns it open at its start.
        /// </summary>
        public Stream Save(string filename)
        {
            // FileMode.Create truncates an existing file; the caller owns the returned stream and
            // must dispose it.
            var stream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
            var headers = Headers.ToByteArray();
            stream.Write(headers, 0, headers.Length);
            // Passes false because the message headers were written just above; the parts still
            // write their own headers.
            Body.Save(stream, false);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Takes the content id with or without angle brackets, or URL-encoded as a cid: reference
        /// carries it (RFC 2392); null when no attachment has it.
        /// </summary>
        public MultipartFile GetAttachment(string contentid)
        {
            // Example: "part%401" becomes "part@1", which matches a part whose Content-ID is
            // "<part@1>".
            var id = Uri.UnescapeDataString(contentid);
            return AttachmentParts().Where(part => SameContentId(part.MessageHeaders["Content-ID"], id))
                .Select(part => part.Attachment).FirstOrDefault();
        }

        /// <summary>
        /// The envelope stream at its start; writing to it sets the envelope.
        /// </summary>
        public Stream GetEnvelope()
        {
            envelope.Envelope.Position = 0;
            return envelope.Envelope;
        }

        public void SetEnvelopeContentID(string envelopeCID)
        {
            envelope.MessageHeaders["Content-ID"] = "<" + envelopeCID.TrimStart('<').TrimEnd('>') + ">";
            UpdateContentType();
        }

        public IMessage LoadMessage(Stream messageStream)
        {
            return LoadMessage(messageStream, HandleOnlyEnvelope);
        }

        /// <summary>
        /// With handleOnlyEnvelope the parts other than the root are skipped.
        /// </summary>
        public IMessage LoadMessage(Stream messageStream, bool handleOnlyEnvelope)
        {
            // The whole message is buffered so that headers and parts can be found by byte
            // offsets.
            var data = new MemoryStream();
            messageStream.CopyTo(data);
            var bytes = data.ToArray();

            Headers = new MessageHeaders();
            var bodyStart = ReadHeaders(bytes, 0, bytes.Length, Headers);
            var contentType = Headers["Content-Type"] ?? "";
            envelope = null;
            // "Multipart/Related; ..." counts as multipart. "text/xml" or a missing header makes
            // the whole body the envelope, with no transfer decoding.
            if (!contentType.TrimStart().StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                envelope = new SoapEnvelopeBody(NewContentId());
                envelope.SetBody(new MemoryStream(bytes, bodyStart, bytes.Length - bodyStart));
                Body = envelope;
                return this;
            }

            // A missing boundary parameter leaves boundaryName null, so the delimiter is then just
            // "\n--".
            boundaryName = GetParameter(contentType, "boundary");
            var start = GetParameter(contentType, "start");
            var multipart = new MultipartMessageBody(boundaryName, Headers);
            // Searching for "\n--boundary" finds boundaries only at a line start, with both CRLF
            // and LF line endings.
            var delimiter = System.Text.Encoding.ASCII.GetBytes("\n--" + boundaryName);
            // The body starts after the empty line, so its first boundary line follows a line break too.
            var position = IndexOf(bytes, delimiter, Math.Max(bodyStart - 1, 0));
            while (position >= 0)
            {
                var lineEnd = position + delimiter.Length;
                if (lineEnd + 1 < bytes.Length && bytes[lineEnd] == '-' && bytes[lineEnd + 1] == '-')
                    break;
                // The part begins after the line break that ends the boundary line. With no line
                // break left, partStart is 0 and parsing stops.
                var partStart = Array.IndexOf(bytes, (byte) '\n', lineEnd) + 1;
                // Starting one byte early lets the search find a boundary that directly follows
                // the previous one, that is, an empty part.
                var next = partStart == 0 ? -1 : IndexOf(bytes, delimiter, partStart - 1);
                if (next < 0)
                    break;
                // The CR before "\n--" belongs to the boundary line. Example:
                // "...</Envelope>\r\n--b" ends the part right after '>'.
                var partEnd = bytes[next - 1] == '\r' ? next - 1 : next;
                // Math.Max covers an empty part, where partEnd can fall one before partStart.
                ReadPart(bytes, partStart, Math.Max(partEnd, partStart), start, handleOnlyEnvelope, multipart);
                position = next;
            }
            // Without start= this happens only when no part was read; with start=, it happens when
            // no Content-ID matched.
            if (envelope == null)
                throw new InvalidDataException("The multipart message has no root part" + (start == null ? "" : " [" + start + "]"));
            Body = multipart;
            return this;
        }

        public void Dispose()
        {
            Body.Dispose();
        }

        private void ReadPart(byte[] bytes, int partStart, int partEnd, string start, bool handleOnlyEnvelope, MultipartMessageBody multipart)
        {
            var partHeaders = new MessageHeaders();
            // Offsets refer to the whole message buffer, so StartIndex records where the raw body
            // starts in the loaded message.
            var bodyStart = ReadHeaders(bytes, partStart, partEnd, partHeaders);
            var bodyInfo = new BodyInfo(BodyInfo.Parse(partHeaders["Content-Transfer-Encoding"]))
            {
                StartIndex = bodyStart,
                Length = partEnd - bodyStart
            };
            // A part without Content-ID gets a random id, so it can become the root only when
            // there is no start= parameter.
            var contentId = partHeaders["Content-ID"] ?? NewContentId();
            var raw = new MemoryStream(bytes, bodyStart, partEnd - bodyStart);
            // Only the first match becomes the envelope; a later part with the same id is handled
            // as an attachment.
            if (envelope == null && (start == null || SameContentId(contentId, start)))
            {
                var decoded = new MemoryStream();
                bodyInfo.Decode(raw, decoded);
                decoded.Position = 0;
                envelope = new SoapEnvelopeBody(contentId) { MessageHeaders = partHeaders, BodyInfo = bodyInfo };
                envelope.SetBody(decoded);
                multipart.MimeParts.Add(envelope);
            }
            else if (!handleOnlyEnvelope)
            {
                var file = MultipartFile.CreateTemporaryFile(Storage);
                var output = file.Create();
                bodyInfo.Decode(raw, output);
                // An in-memory buffer is the attachment itself and stays open.
                if (!Storage.TempInMemory)
                    output.Dispose();
                // Every attachment read here is typed SwaRef. The part's own headers replace the
                // ones the constructor built.
                multipart.MimeParts.Add(new SoapAttachmentBody(bodyInfo.TransferEncoding, file, contentId, AttachmentType.SwaRef)
                {
                    MessageHeaders = partHeaders,
                    BodyInfo = bodyInfo
                });
            }
        }

        /// <summary>
        /// Reads "Name: value" lines (a line starting with a space or tab continues the previous
        /// value) up to the empty line and returns where the body starts.
        /// </summary>
        private static int ReadHeaders(byte[] bytes, int position, int end, MessageHeaders headers)
        {
            string name = null;
            while (position < end)
            {
                var lineEnd = Array.IndexOf(bytes, (byte) '\n', position, end - position);
                if (lineEnd < 0)
                    lineEnd = end;
                // Decoded as UTF-8 with a trailing CR dropped, so CRLF and LF line endings both
                // work.
                var line = System.Text.Encoding.UTF8.GetString(bytes, position, lineEnd - position).TrimEnd('\r');
                // Example: for "A: 1\r\n\r\nbody" the empty second line stops the loop, and the
                // position returned is the index of 'b', 8.
                position = Math.Min(lineEnd + 1, end);
                if (line.Length == 0)
                    break;
                if ((line[0] == ' ' || line[0] == '\t') && name != null)
                {
                    headers[name] += " " + line.Trim();
                    continue;
                }
                var colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                name = line.Substring(0, colon).Trim();
                headers.Add(name, line.Substring(colon + 1).Trim());
            }
            return position;
        }

        private static string GetParameter(string contentType, string name)
        {
            // Skip(1) drops the media type. Example: for 'multipart/related; boundary="b1";
            // start="<x>"', the name "start" gives "<x>".
            foreach (var parameter in contentType.Split(';').Skip(1))
            {
                var equals = parameter.IndexOf('=');
                if (equals > 0 && parameter.Substring(0, equals).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return parameter.Substring(equals + 1).Trim().Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] bytes, byte[] pattern, int from)
        {
            // Finds each occurrence of the first byte, then compares the rest. The bound on i
            // keeps bytes[i + j] inside the array.
            for (var i = Array.IndexOf(bytes, pattern[0], from); i >= 0 && i <= bytes.Length - pattern.Length; i = Array.IndexOf(bytes, pattern[0], i + 1))
            {
                var j = 1;
                while (j < pattern.Length && bytes[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private static bool SameContentId(string contentId, string other)
        {
            return contentId != null && contentId.Trim().TrimStart('<').TrimEnd('>') == other.Trim().TrimStart('<').TrimEnd('>');
        }

        private IEnumerable<SoapAttachmentBody> AttachmentParts()
        {
            var multipart = Body as IMultipartMessageBody;
            return multipart == null ? Enumerable.Empty<SoapAttachmentBody>() : multipart.MimeParts.OfType<SoapAttachmentBody>();
        }

        private void UpdateContentType()
        {
            if (Body is IMultipartMessageBody)
            {
                Headers["Mime-Version"] = "1.0";
                // start= carries the envelope's Content-ID with its brackets, for example
                // start="<abc>", which ReadPart matches through SameContentId.
                Headers["Content-Type"] = "multipart/related; type=\"text/xml\"; start=\"" + envelope.MessageHeaders["Content-ID"] + "\"; boundary=\"" + boundaryName + "\"";
            }
            else
            {
                Headers["Content-Type"] = "text/xml; charset=UTF-8";
            }
        }

        private static string NewContentId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
