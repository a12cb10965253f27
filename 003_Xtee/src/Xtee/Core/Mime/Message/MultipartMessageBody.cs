/*
 * Holds the ordered parts of a multipart body and writes them out. The order is: optional message
 * headers, the preamble, each part with its own headers after a boundary line, the closing
 * boundary, and the postamble. SoapMessage creates it and fills MimeParts, both when the first
 * attachment is added and when a multipart message is read. Size counts only the parts, not
 * boundaries, headers or preamble.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// A multipart body: each part with its headers after a "--" boundary line, closed by the
    /// boundary line that ends in "--". Its MessageHeaders are the message's own.
    /// </summary>
    public class MultipartMessageBody : IMultipartMessageBody
    {
        public MultipartMessageBody(string mimeBoundary, MessageHeaders messageHeaders)
        {
            MimeBoundary = mimeBoundary;
            MessageHeaders = messageHeaders;
            MimeParts = new List<IMessageBodyPart>();
        }

        public IList<IMessageBodyPart> MimeParts { get; private set; }
        public IMessagePart Preamble { get; set; }
        public IMessagePart Postamble { get; set; }
        public string MimeBoundary { get; set; }
        public MessageHeaders MessageHeaders { get; set; }
        public IBodyInfo BodyInfo { get; set; }

        public Memory Size
        {
            // Example: parts of 1200 and 3000 bytes give 4200, though the saved output is larger.
            get { return new Memory(MimeParts.Sum(part => part.Size.Bytes)); }
        }

        public FileInfo MessageFile
        {
            // Always null: the body exists only as its parts.
            get { return null; }
        }

        public void SetBody(Stream body)
        {
            throw new NotSupportedException("A multipart body is made of its parts.");
        }

        public void Save(Stream output)
        {
            Save(output, false);
        }

        /// <summary>
        /// Each part is saved with its headers. The CRLF after a part belongs to the boundary line
        /// that follows, and the reader in SoapMessage strips it off again.
        /// </summary>
        public void Save(Stream outputStream, bool includeHeaders)
        {
            if (includeHeaders)
                MessageHeaders.WriteTo(outputStream);
            if (Preamble != null)
                Preamble.Save(outputStream);
            foreach (var part in MimeParts)
            {
                Write(outputStream, "--" + MimeBoundary + "\r\n");
                part.Save(outputStream, true);
                Write(outputStream, "\r\n");
            }
            Write(outputStream, "--" + MimeBoundary + "--\r\n");
            if (Postamble != null)
                Postamble.Save(outputStream);
        }

        private static void Write(Stream outputStream, string text)
        {
            // ASCII is used, so any character outside it in the boundary is written as '?'.
            var bytes = System.Text.Encoding.ASCII.GetBytes(text);
            outputStream.Write(bytes, 0, bytes.Length);
        }

        public object Clone()
        {
            // The clone gets its own header collection and cloned parts; Preamble, Postamble and
            // BodyInfo are left unset.
            var clone = new MultipartMessageBody(MimeBoundary, new MessageHeaders());
            clone.MessageHeaders.Add(MessageHeaders);
            foreach (var part in MimeParts)
                clone.MimeParts.Add((IMessageBodyPart) part.Clone());
            return clone;
        }

        public void Dispose()
        {
            foreach (var part in MimeParts)
                part.Dispose();
        }
    }
}
