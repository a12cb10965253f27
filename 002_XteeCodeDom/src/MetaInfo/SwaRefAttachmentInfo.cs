/*
 * Declares an attachment description type that adds nothing to AttachmentInfo.
 */
namespace Xtee.CodeDom.MetaInfo
{
	public class SwaRefAttachmentInfo : AttachmentInfo {}
}
