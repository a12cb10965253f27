/*
 * Serializes objects to streams and deserializes them back. Each direction has an overload that
 * also takes the ISoapMessage the XML belongs to.
 */
using System.IO;
using Xtee.Core.Mime.Message;

namespace Xtee.Core
{
    public interface IXteeSerializer
    {
        T Deserialize<T>(Stream stream);
        T Deserialize<T>(Stream stream, ISoapMessage inputMessage);
        void Serialize(Stream stream, object obj);
        void Serialize(Stream stream, object obj, ISoapMessage message);
    }
}
