/*
 * Works out the C# class name and namespace for a generated entity from a schema type's qualified
 * name. XSD built-in names are replaced by their mapped runtime type, wrapped in a generic List
 * for soap arrays. A result with no name and no namespace counts as anonymous, and Create then
 * applies the caller's fallback name.
 */
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Utils;
using Xtee.CodeDom.Wrapper;
using System.Xml;
using System.Xml.Schema;

namespace Xtee.CodeDom.MetaInfo {
    public class EntityClassNameInfo : SchemaObjectClassNameInfo {

        public EntityClassNameInfo(XmlQualifiedName qualifiedName, bool issoapArray, ISchemaObjectResolver resolver)
            : base(qualifiedName, resolver) {
            AssertUtils.ArgumentNotNull(qualifiedName, "complexType name");
            if (XmlSchemaTypeExtensions.HasBuiltInType(QualifiedName)) {
                var type = TypeMappings.GetXsdType(QualifiedName.Name, QualifiedName.Namespace);
                Name = issoapArray ? "System.Collections.Generic.List<" + type.Name + ">" : type.Name;
                Namespace = type.Namespace;
            }
            IsAnonymous = string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Namespace);
        }

        public static EntityClassNameInfo Create(XmlSchemaComplexTypeWrapper complexType, string anonymousClassTypeName) {
            var result = new EntityClassNameInfo(complexType.GetTypeQualifiedName(), false, complexType.Resolver);
            // Array item wrappers take their name from the array element's schema type, replacing
            // the name built just above.
            if (complexType is XmlSchemaArrayItemTypeWrapper) {
                result = new EntityClassNameInfo(((XmlSchemaArrayItemTypeWrapper)complexType).GetArrayElement().ElementSchemaType.QualifiedName, false, complexType.Resolver);
            }
            // The fallback applies only to an anonymous result and only when a non-empty name is
            // given.
            if (result.IsAnonymous && !string.IsNullOrEmpty(anonymousClassTypeName))
                result.SetName(anonymousClassTypeName);
            return result;
        }

        public bool IsAnonymous { get; private set; }


        public void SetName(string name) {
            Name = name;
        }
    }
}
