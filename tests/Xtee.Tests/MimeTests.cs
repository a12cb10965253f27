/*
 * Checks the MIME layer. SoapMessage writes an envelope with attachments as multipart/related, or
 * as plain XML when there are none. It also reads such messages back into Storage-backed parts,
 * using the start parameter to pick the root part and decoding transfer encodings. The Base64 and
 * quoted-printable encoders and decoders are then driven directly in uneven chunks to check line
 * limits and exact round trips.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Xtee.Core;
using Xtee.Core.Attachments;
using Xtee.Core.Mime;
using Xtee.Core.Mime.Encoding;
using Xtee.Core.Mime.Message;
using Decoder = Xtee.Core.Mime.Encoding.Decoder;
using Encoder = Xtee.Core.Mime.Encoding.Encoder;
using Xunit;

namespace Xtee.Tests
{
    public class MimeTests
    {
        /// <summary>
        /// The cid reference is URL-encoded, with %20 for the space and %40 for @, matching the
        /// Content-ID part 1@x used below.
        /// </summary>
        const string Envelope = "<Envelope><Body><file>cid:part%201%40x</file></Body></Envelope>";

        static Storage TempStorage()
        {
            var temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // Each test gets its own temporary folder for the parts Storage keeps.
            return new Storage(null, false, temp, null);
        }

        static string Text(Stream stream)
        {
            return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void SwaRefAttachmentSurvivesTheMultipartRoundTrip()
        {
            var storage = TempStorage();
            // The byte cast wraps i * 7. Since 7 is odd, every 256 consecutive values hit each
            // byte value once, so 700 bytes include every byte value.
            var content = Enumerable.Range(0, 700).Select(i => (byte) (i * 7)).ToArray();
            var wire = new MemoryStream();
            var sent = new SoapMessage(storage);
            sent.SetEnvelope(new MemoryStream(Encoding.UTF8.GetBytes(Envelope)));
            sent.AddAttachment(TransferEncoding.Base64, MultipartFile.Create(content), "part 1@x", AttachmentType.SwaRef);
            // Save writes only the body parts. The multipart Content-Type carrying the boundary is
            // left in Headers, which is why the reader side copies it separately.
            sent.Body.Save(wire, false);
            Assert.StartsWith("multipart/related;", sent.Headers["Content-Type"]);

            // A response may name its headers in lower case; the boundary must still arrive.
            var received = new SoapMessage(storage);
            // Only a lower-case content-type header is supplied. CopyHeaders must still set a
            // Content-Type with the boundary on the received message.
            MultipartSoapUtils.CopyHeaders(new NameValueCollection { { "content-type", sent.Headers["Content-Type"] } }, received);
            var stream = new MemoryStream();
            // The headers followed by the body make up the complete raw message that the stream
            // constructor parses.
            stream.Write(received.Headers.ToByteArray(), 0, received.Headers.ToByteArray().Length);
            wire.WriteTo(stream);
            stream.Position = 0;
            MultipartFile attachment;
            using (var loaded = new SoapMessage(stream, storage))
            {
                Assert.Equal(Envelope, Text(loaded.GetEnvelope()));
                // Lookup accepts both the URL-encoded cid form and the bracketed Content-ID, and
                // both must return the very same part object.
                attachment = loaded.GetAttachment("part%201%40x");
                Assert.Same(attachment, loaded.GetAttachment("<part 1@x>"));
            }
            // The bytes are read after the message is disposed, so an attachment's content must
            // remain readable beyond its message.
            Assert.Equal(content, attachment.AllBytes());
        }

        [Fact]
        public void MessageWithoutAttachmentsIsPlainXml()
        {
            var message = new SoapMessage(TempStorage());
            message.SetEnvelope(new MemoryStream(Encoding.UTF8.GetBytes(Envelope)));
            var body = new MemoryStream();
            message.Body.Save(body, false);
            Assert.StartsWith("text/xml", message.Headers["Content-Type"]);
            Assert.Equal(Envelope, Encoding.UTF8.GetString(body.ToArray()));
        }

        [Fact]
        public void RootPartIsTheOneStartNames()
        {
            // start names <root>, the second part, so the first part is an attachment despite its
            // position. Its quoted-printable =C3=A9 is the UTF-8 encoding of é, and the trailing =
            // is a soft break joining the two lines.
            var text = "Content-Type: multipart/related; boundary=b; start=\"<root>\"\n\n" +
                       "--b\nContent-ID: <a>\nContent-Transfer-Encoding: quoted-printable\n\ncaf=C3=A9 =\nnoir\n" +
                       "--b\nContent-ID: <root>\n\n" + Envelope + "\n--b--\n";
            var message = new SoapMessage(new MemoryStream(Encoding.UTF8.GetBytes(text)), TempStorage());
            Assert.Equal(Envelope, Text(message.GetEnvelope()));
            Assert.Equal("café noir", Encoding.UTF8.GetString(message.GetAttachment("a").AllBytes()));
        }

        [Fact]
        public void Base64AndQuotedPrintableRoundTripInChunks()
        {
            // Because 31 is odd, i * 31 % 256 covers every byte value. The trailing space and tab
            // check that whitespace at the end of the content survives encoding.
            var content = Enumerable.Range(0, 1000).Select(i => (byte) (i * 31 % 256)).Concat(Encoding.ASCII.GetBytes("end \t")).ToArray();
            foreach (var coder in new[] { Tuple.Create<Encoder, Decoder>(new Base64Encoder(), new Base64Decoder()),
                                          Tuple.Create<Encoder, Decoder>(new QuotedPrintableEncoder(), new QuotedPrintableDecoder()) })
            {
                var encoded = new MemoryStream();
                coder.Item1.OutputStream = encoded;
                // 100-byte chunks force the encoder to carry partial groups and line lengths
                // across calls. Flush then writes what remains.
                for (var i = 0; i < content.Length; i += 100)
                    coder.Item1.Encode(content, i, Math.Min(100, content.Length - i));
                coder.Item1.Flush();
                var raw = encoded.ToArray();
                // Every encoded line must be at most 76 characters and must not end in a space.
                Assert.All(Encoding.ASCII.GetString(raw).Split(new[] { "\r\n" }, StringSplitOptions.None), line => Assert.True(line.Length <= 76 && !line.EndsWith(" ")));

                var decoded = new MemoryStream();
                coder.Item2.OutputStream = decoded;
                // 7-byte chunks split Base64 quartets, =XX escapes and CRLF pairs across calls, so
                // the decoder must keep state between them.
                for (var i = 0; i < raw.Length; i += 7)
                    coder.Item2.Decode(raw, i, Math.Min(7, raw.Length - i));
                Assert.Equal(content, decoded.ToArray());
            }
        }
    }
}
