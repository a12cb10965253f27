/*
 * Abstract base for attachment descriptions; its only constructor is protected, so instances come
 * from subclasses.
 */
namespace Xtee.CodeDom.MetaInfo
{
    public abstract class AttachmentInfo
    {
        protected AttachmentInfo()
        {
        }
    }
}
