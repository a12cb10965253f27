/*
 * Extends the simple type class description with two more simple type descriptions, BaseType and
 * BaseTypeName, and the schema facet collection. The constructor sets all three, and afterwards
 * only this class can change them.
 */
using System;
using System.Xml.Schema;

namespace Xtee.CodeDom.MetaInfo
{
	public class SimpleRestrictionTypeClassInfo : SimpleTypeClassInfo
	{
		public SimpleRestrictionTypeClassInfo(EntityClassNameInfo nameInfo, Type builtinBaseClass, SimpleTypeClassInfo baze, 
			SimpleTypeClassInfo baseType, SimpleTypeClassInfo baseTypeName, XmlSchemaObjectCollection facets, string anonymousClassName):
			base(nameInfo, builtinBaseClass, baze, anonymousClassName)
		{
			BaseType = baseType;
			BaseTypeName = baseTypeName;
			Facets = facets;
		}

		public SimpleTypeClassInfo BaseType { get; private set; }

		public SimpleTypeClassInfo BaseTypeName { get; private set; }

		public XmlSchemaObjectCollection Facets { get; private set; }
	}
}
