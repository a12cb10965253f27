using System;
using System.IO;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// A MIME part with its own headers that can be cloned.
    /// </summary>
    public interface IMessageBodyPart : IMessagePart, ICloneable
    {
        MessageHeaders MessageHeaders { get; set; }
        /// <summary>
        /// includeHeaders decides whether the part headers are written before the body.
        /// </summary>
        void Save(Stream outputStream, bool includeHeaders);
        FileInfo MessageFile { get; }
    }
}
