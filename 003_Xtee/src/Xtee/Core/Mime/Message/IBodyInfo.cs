/*
 * Describes a MIME part body. It encodes or decodes between a plain stream and the raw stream, and
 * tracks size, length, start index and the backing file.
 */
using System;
using System.IO;

namespace Xtee.Core.Mime.Message
{
    public interface IBodyInfo : IDisposable
    {
        void Encode(Stream inputStream, Stream rawOutputStream);
        void Decode(Stream rawInputStream, Stream outputStream);
        Memory Size { get; }
        /// <summary>
        /// Length and StartIndex are settable, so the body's position within a larger stream can be
        /// recorded.
        /// </summary>
        long Length { get; set; }
        long StartIndex { get; set; }
        FileInfo MessageFile { get; }
    }
}
