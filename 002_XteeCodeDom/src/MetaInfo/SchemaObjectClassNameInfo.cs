using System.Xml;
using Xtee.Core;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.MetaInfo
{
	/// <summary>
	/// Возвращает имя класса для простых и комплексных типов
	/// </summary>
	public abstract class SchemaObjectClassNameInfo : ClassNameInfo
	{
		public XmlQualifiedName QualifiedName { get; private set; }

		/// <summary>
		/// The class name is the pascalized local name, and the code namespace comes from the
		/// schema namespace of the same qualified name.
		/// </summary>
		protected SchemaObjectClassNameInfo(XmlQualifiedName qualifiedName, ISchemaObjectResolver resolver)
			: base(qualifiedName.Name.Pascalize(), qualifiedName.ToCodeNamespace(),
				resolver)
		{
			QualifiedName = qualifiedName;
		}
	}
}
