/*
 * Extends the simple type class description with one more simple type description, BaseItemType,
 * kept alongside the base passed to the parent constructor.
 */
using System;

namespace Xtee.CodeDom.MetaInfo
{
	public class SimpleListTypeClassInfo : SimpleTypeClassInfo
	{
		public SimpleListTypeClassInfo(EntityClassNameInfo nameInfo, Type builtinBaseClass,
			SimpleTypeClassInfo baze, SimpleTypeClassInfo baseItemType, string anonymousClassName)
			: base(nameInfo, builtinBaseClass, baze, anonymousClassName)
		{
			BaseItemType = baseItemType;
		}

		public SimpleTypeClassInfo BaseItemType { get; private set; }
	}
}
