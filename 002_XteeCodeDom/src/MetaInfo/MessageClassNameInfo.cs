/*
 * Names the class generated for a WSDL message. The namespace set by the base constructor gets a
 * .Messages suffix, while the folder comes from the unsuffixed qualified name.
 */
using System.Xml;
using Xtee.Core;
using Xtee.Core.Utils;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;

namespace Xtee.CodeDom.MetaInfo {
    public class MessageClassNameInfo : SchemaObjectClassNameInfo {
        public const string NamespaceSuffix = ".Messages";

        public MessageClassNameInfo(XmlQualifiedName qualifiedName, ISchemaObjectResolver resolver)
            : base(qualifiedName, resolver) {
            Namespace += NamespaceSuffix;
        }

        public override string GetNamespaceFolder() {
            return StringUtils.ToCodeNamespace(QualifiedName);
        }
    }
}
