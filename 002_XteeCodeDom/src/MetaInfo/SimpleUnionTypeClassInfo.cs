/*
 * Metadata for a generated union simple type: it keeps its member types and base types, and at
 * construction names each anonymous base type after its runtime type.
 */
using System;
using System.Collections.Generic;

namespace Xtee.CodeDom.MetaInfo
{
    /// <summary>
    /// MetaInfo om een simple type class te kunnen genereren
    /// </summary>
    public class SimpleUnionTypeClassInfo : SimpleTypeClassInfo
    {
        public SimpleUnionTypeClassInfo(EntityClassNameInfo nameInfo, Type builtinBaseClass, SimpleTypeClassInfo baze, List<SimpleTypeClassInfo> memberTypes, List<SimpleTypeClassInfo> baseTypes, string anonymousClassName)
            : base(nameInfo, builtinBaseClass, baze, anonymousClassName)
        {
            MemberTypes = memberTypes;
            BaseTypes = baseTypes;
            // Only anonymous base types advance the counter: bases String (anonymous), Int32
            // (named) and Decimal (anonymous) become StringType0 and DecimalType1.
            var anonymousCount = 0;
            for (int i = 0; i <= baseTypes.Count - 1; i++)
            {
                var baseType = baseTypes[i];
                if (baseType.IsAnonymous)
                {
                    baseType.NameInfo.SetName(baseType.RuntimeType.Name + "Type" + anonymousCount);
                    anonymousCount++;
                }
            }
        }

        public List<SimpleTypeClassInfo> MemberTypes { get; private set; }
        public List<SimpleTypeClassInfo> BaseTypes { get; private set; }
    }
}
