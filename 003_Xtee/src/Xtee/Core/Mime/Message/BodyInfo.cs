/*
 * Describes one MIME part's body: its transfer encoding, and where its raw bytes sit in the
 * message it was read from. Parse turns a Content-Transfer-Encoding header value into the enum.
 * Encode (decoded to raw) and Decode (raw to decoded) then switch on that enum. Both stream
 * through StreamCopy rather than buffering here.
 */
using System.IO;
using Xtee.Core.IO;
using Xtee.Core.Mime.Encoding;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// A part's body in the transfer encoding its Content-Transfer-Encoding names: base64 and
    /// quoted-printable go through their encoders and decoders, the others are copied as they are.
    /// StartIndex and Length locate the raw body in the message it was read from.
    /// </summary>
    public class BodyInfo : IBodyInfo
    {
        public BodyInfo(TransferEncoding transferEncoding)
        {
            TransferEncoding = transferEncoding;
        }

        public TransferEncoding TransferEncoding { get; private set; }
        /// <summary>
        /// Set by the message reader after locating the part. It is zero for a body built in code,
        /// which makes Size zero bytes.
        /// </summary>
        public long Length { get; set; }
        public long StartIndex { get; set; }
        public FileInfo MessageFile { get; private set; }

        public Memory Size
        {
            get { return new Memory(Length); }
        }

        public void Encode(Stream inputStream, Stream rawOutputStream)
        {
            // 7bit, 8bit, binary and Unknown all take the plain copy, so an unrecognised encoding
            // passes through unchanged.
            if (TransferEncoding == TransferEncoding.Base64)
                StreamCopy.Copy(inputStream, rawOutputStream, new Base64Encoder());
            else if (TransferEncoding == TransferEncoding.QuotedPrintable)
                StreamCopy.Copy(inputStream, rawOutputStream, new QuotedPrintableEncoder());
            else
                StreamCopy.BasicCopy(inputStream, rawOutputStream);
        }

        public void Decode(Stream rawInputStream, Stream outputStream)
        {
            if (TransferEncoding == TransferEncoding.Base64)
                StreamCopy.Copy(rawInputStream, outputStream, new Base64Decoder());
            else if (TransferEncoding == TransferEncoding.QuotedPrintable)
                StreamCopy.Copy(rawInputStream, outputStream, new QuotedPrintableDecoder());
            else
                StreamCopy.BasicCopy(rawInputStream, outputStream);
        }

        public static TransferEncoding Parse(string contentTransferEncoding)
        {
            // Null means no header and reads as binary. Matching ignores case and surrounding
            // spaces: " Base64 " gives Base64, while "x-uuencode" gives Unknown.
            switch ((contentTransferEncoding ?? "binary").Trim().ToLowerInvariant())
            {
                case "quoted-printable": return TransferEncoding.QuotedPrintable;
                case "base64": return TransferEncoding.Base64;
                case "7bit": return TransferEncoding._7bit;
                case "8bit": return TransferEncoding._8bit;
                case "binary": return TransferEncoding.Binary;
                default: return TransferEncoding.Unknown;
            }
        }

        public void Dispose()
        {
        }
    }
}
