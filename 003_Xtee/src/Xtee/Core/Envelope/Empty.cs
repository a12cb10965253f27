using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;

namespace Xtee.Core.Envelope 
{
	public class EmptyBody : IEmptyBody 
	{
		public EmptyBody()
		{
		}
		protected EmptyBody(IEmptyBody asi)
		{
		}
	}

	[XmlType(Name="EmptyBody", Namespace="dummyns", Target=typeof(EmptyBody))]
	public class EmptyBodySerializer : AbstractXteeSerializable 
	{
		protected IEmptyBody clazz;

		public EmptyBodySerializer(IEmptyBody clazz) 
		{
			this.clazz = clazz;
		}
		

		public override void WriteXml(IXteeXmlWriter Writer) 
		{
			base.WriteXml(Writer);
		}

		public override void ReadXml(IXteeXmlReader Reader) 
		{
			base.ReadXml(Reader);
		}
	}
}
