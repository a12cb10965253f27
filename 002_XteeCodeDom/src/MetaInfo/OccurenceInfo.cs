/*
 * Holds a minimum occurrence count, which only subclasses can change later.
 */
namespace Xtee.CodeDom.MetaInfo
{
	public class OccurenceInfo
	{
		public OccurenceInfo(decimal minOccurs)
		{
			MinOccurs = minOccurs;
		}

		public decimal MinOccurs { get; protected set; }
	}
}
