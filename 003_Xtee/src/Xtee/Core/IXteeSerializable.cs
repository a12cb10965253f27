/*
 * Implemented by types that read and write themselves through the Xtee XML reader and writer.
 */
namespace Xtee.Core
{
    public interface IXteeSerializable
    {
        void ReadXml(IXteeXmlReader reader);
        void WriteXml(IXteeXmlWriter writer);
    }
}
