using System.IO;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// The root part of a SOAP message: the envelope, kept in memory as it is, with its MIME headers
    /// (Content-Type, Content-Transfer-Encoding, Content-ID) for when it is one part of a multipart
    /// message.
    /// </summary>
    public class SoapEnvelopeBody : IMessageBodyPart
    {
        public SoapEnvelopeBody(string contentId)
        {
            Envelope = new MemoryStream();
            BodyInfo = new BodyInfo(TransferEncoding._8bit);
            MessageHeaders = new MessageHeaders();
            MessageHeaders["Content-Type"] = "text/xml; charset=UTF-8";
            MessageHeaders["Content-Transfer-Encoding"] = "8bit";
            MessageHeaders["Content-ID"] = "<" + contentId.TrimStart('<').TrimEnd('>') + ">";
        }

        /// <summary>
        /// The stream callers read the envelope from and write it to.
        /// </summary>
        public MemoryStream Envelope { get; private set; }
        public MessageHeaders MessageHeaders { get; set; }
        public IBodyInfo BodyInfo { get; set; }

        public Memory Size
        {
            get { return new Memory(Envelope.ToArray().LongLength); }
        }

        public FileInfo MessageFile
        {
            get { return null; }
        }

        public void SetBody(Stream body)
        {
            Envelope = new MemoryStream();
            body.CopyTo(Envelope);
            Envelope.Position = 0;
        }

        public void Save(Stream output)
        {
            Save(output, false);
        }

        public void Save(Stream outputStream, bool includeHeaders)
        {
            if (includeHeaders)
                MessageHeaders.WriteTo(outputStream);
            // ToArray still works once a reader has disposed the stream.
            var content = Envelope.ToArray();
            outputStream.Write(content, 0, content.Length);
        }

        public object Clone()
        {
            var clone = (SoapEnvelopeBody) MemberwiseClone();
            clone.MessageHeaders = new MessageHeaders();
            clone.MessageHeaders.Add(MessageHeaders);
            clone.SetBody(new MemoryStream(Envelope.ToArray()));
            return clone;
        }

        public void Dispose()
        {
            Envelope.Dispose();
        }
    }
}
