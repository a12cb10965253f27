/*
 * A disposable MIME message with a storage and a body part. LoadMessage reads a message from a
 * stream and returns it, and one overload can restrict the work to the envelope.
 */
using System;
using System.IO;

namespace Xtee.Core.Mime.Message
{
    public interface IMessage : IDisposable
    {
         Storage Storage { get; }
         IMessageBodyPart Body { get; set; }
         IMessage LoadMessage(Stream messageStream, bool handleOnlyEnvelope);
         IMessage LoadMessage(Stream messageStream);
    }
}
