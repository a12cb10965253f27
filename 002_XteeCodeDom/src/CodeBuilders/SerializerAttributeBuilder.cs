/*
 * Builds the XmlType attribute declaration for a generated class, with its XML name, its namespace
 * and a typeof reference to the target class. The attribute type is emitted as a global reference.
 * An anonymous target is named through its enclosing container's path.
 */
using System.CodeDom;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.CodeBuilders
{
    public class SerializerAttributeBuilder
    {
        public CodeAttributeDeclaration GetXmlTypeAttribute(string name, string namespaze, SchemaObjectClassInfo target)
        {
            string targetClassName = target.NameInfo.Name;
            if (target.IsAnonymous)
            {
                // Anonymous types are nested classes, so the typeof target needs the container's
                // full parent path joined with "." before the class's own name.
                targetClassName = target.NestContainer.GetFullParentPath() + "." + targetClassName;
            }
            return new CodeAttributeDeclaration(
                       new CodeTypeReference(typeof(Xtee.Core.Attributes.XmlTypeAttribute).FullName, CodeTypeReferenceOptions.GlobalReference),
                       new CodeAttributeArgument[] { new CodeAttributeArgument("Name", new CodePrimitiveExpression(name)), 
                                                     new CodeAttributeArgument("Namespace", new CodePrimitiveExpression(namespaze)),
                                                     new CodeAttributeArgument("Target", new CodeTypeOfExpression(new CodeTypeReference(targetClassName)))}
                       );
        }
    }
}
