/*
 * A disposable MIME part holding body info and a size. Its body can be set from a stream and saved
 * to an output stream.
 */
using System;
using System.IO;

namespace Xtee.Core.Mime.Message
{
    public interface IMessagePart : IDisposable
    {
        IBodyInfo BodyInfo { get; set; }
        Memory Size { get; }
        void SetBody(Stream body);
        void Save(Stream output);
    }
}
