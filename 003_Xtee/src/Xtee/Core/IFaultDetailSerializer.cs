/*
 * Contract for reading and writing fault details with the Xtee XML reader and writer.
 */
namespace Xtee.Core
{
	public interface IFaultDetailSerializer
	{
		object Read(IXteeXmlReader reader);
		
		void Write(object faultDetail, IXteeXmlWriter writer);
	}
}
