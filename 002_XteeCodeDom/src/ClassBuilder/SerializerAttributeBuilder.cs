/*
 * Builds a CodeDOM declaration of Xtee.Core's XmlTypeAttribute with TypeName and Namespace set as
 * named arguments. The type reference is prefixed with global:: so it resolves the same from any
 * namespace in generated code.
 */
using System.CodeDom;
using Xtee.Core.Attributes;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.ClassBuilder
{
    public class SerializerAttributeBuilder
    {
        public CodeAttributeDeclaration GetXmlTypeAttribute(string name, string namespaze)
        {
            return new CodeAttributeDeclaration(
                new CodeTypeReference("global::" + typeof(XmlTypeAttribute).FullName),
                new CodeAttributeArgument("TypeName", new CodePrimitiveExpression(name)),
                new CodeAttributeArgument("Namespace", new CodePrimitiveExpression(namespaze))
                );
        }
    }
}
