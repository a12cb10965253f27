/*
 * Holds name info for generated header classes and the MTOM attachment description. The header
 * variant appends ".Headers" to the namespace set by the base constructor. GetNamespaceFolder is
 * computed from the qualified name alone, so the suffix does not change the folder.
 * MtomAttachmentInfo only records the expected content type, which is set once through its
 * constructor.
 */
using System.Xml;
using Xtee.Core;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.MetaInfo
{
    public class HeaderClassNameInfo: SchemaObjectClassNameInfo
    {
        public const string NamespaceSuffix = ".Headers";

        public HeaderClassNameInfo(XmlQualifiedName qualifiedName,ISchemaObjectResolver resolver):base(qualifiedName, resolver)
        {
            Namespace += NamespaceSuffix;
        }

       
        public override string GetNamespaceFolder()
        {
            return StringUtils.ToCodeNamespace(QualifiedName);
        }
        
    }

    public class MtomAttachmentInfo : AttachmentInfo
    {
        public MtomAttachmentInfo(string expectedContentType)
        {
            ExpectedContentType = expectedContentType;
        }
        public string ExpectedContentType { get; private set; }
    }
}
