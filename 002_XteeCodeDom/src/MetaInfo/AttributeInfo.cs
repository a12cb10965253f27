/*
 * Wraps one XSD attribute as generator metadata for the owning schema class: its property name,
 * its CLR type name, requiredness, and default and fixed values. When the attribute refers to a
 * global attribute (ref="..."), the constructor resolves that global declaration once. Type name,
 * simple type, default and fixed values then come from it, while use and qualified name stay with
 * the local reference. Most derived values are computed on first access and cached in private
 * fields, so they reflect the schema as it was at that moment.
 */
using System.Xml;
using System.Xml.Schema;
using Xtee.Core.Schema;
using Xtee.Core.Utils;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;

namespace Xtee.CodeDom.MetaInfo
{
    public class AttributeInfo : InfoBase
    {
        private XmlQualifiedName _schemaTypeName;
        private string _name;
        private string _fullName;
        private string _elementPath;
        private TypeInfo _typeInfo;

        public XmlSchemaAttribute Attribute { get; set; }
        public XmlSchemaAttribute RefAttribute { get; set; }

        /// <summary>
        /// RefAttribute stays null for locally declared attributes. The getters below fall back to
        /// Attribute in that case.
        /// </summary>
        public AttributeInfo(XmlSchemaAttribute attribute, SchemaObjectClassInfo owner) : base(owner)
        {
            Attribute = attribute;
            if (!Attribute.RefName.IsEmpty)
                RefAttribute = Attribute.RefName.ToSchemaAttribute(Resolver);
        }

        /// <summary>
        /// Always the qualified name of the local declaration, even when the type data comes from a
        /// referenced global attribute.
        /// </summary>
        public override XmlQualifiedName QualifiedName
        {
            get
            {
                return Attribute.QualifiedName;
            }
        }

        private XmlSchemaSimpleType XmlSchemaSimpleType
        {
            get
            {
                // XSD attributes can only have simple types, so this is the only type object the
                // attribute needs; TypeInfo builds on it.
                return (RefAttribute != null) ? RefAttribute.AttributeSchemaType : Attribute.AttributeSchemaType;
            }
        }

        public override XmlQualifiedName SchemaTypeName
        {
            get
            {
                // When a referenced attribute exists, its type name wins even if empty. The result
                // is cached after the first call.
                return _schemaTypeName ?? (_schemaTypeName = RefAttribute?.SchemaTypeName ?? Attribute.SchemaTypeName);
            }
        }

        public override string Name
        {
            get
            {
                if (_name != null) return _name;


                // The comparison on the next line re-enters this getter, which by then returns the
                // freshly set _name, so it does not recurse.
                _name = Attribute.QualifiedName.Name.Pascalize();
                // Keeps the property name distinct from the owner class name: if the owner class
                // is Foo and the pascalized attribute name is Foo, the property becomes Foo0.
                if (Owner != null && Owner.NameInfo.Name == Name)
                    _name = _name + "0";

                return _name;
            }
        }

        public sealed override string FullName
        {
            get
            {
                if (_fullName != null) return _fullName;

                // Starts from the generated entity class name for the schema type. For XSD
                // built-in types this is replaced below by the mapped CLR type name.
                _fullName = new EntityClassNameInfo(SchemaTypeName, false, Resolver).GlobalName;

                if (SchemaTypeName.HasBuiltInType()) _fullName = TypeMappings.GetXsdType(SchemaTypeName.Name, SchemaTypeName.Namespace).FullName;

                return _fullName;
            }
        }

        public override string ElementPath
        {
            get
            {
                return _elementPath ?? (_elementPath = XmlSchemaComplexTypeWrapper.GetElementPath(Attribute, null, null));
            }
        }

        public override TypeInfo TypeInfo
        {
            get
            {
                // Always a SimpleTypeInfo, since an attribute's type is simple.
                return _typeInfo ?? (_typeInfo = new SimpleTypeInfo(FullName, XmlSchemaSimpleType, Owner));
            }
        }

        public override bool IsRequired
        {
            get
            {
                return Attribute.Use == XmlSchemaUse.Required;
            }
        }

        public string DefaultValue
        {
            get
            {
                // The referenced attribute's default is used when it has one; otherwise the local
                // declaration's default is used.
                return RefAttribute?.DefaultValue ?? Attribute.DefaultValue;
            }
        }

        public string FixedValue
        {
            get
            {
                return RefAttribute?.FixedValue ?? Attribute.FixedValue;
            }
        }

        public override bool IsAnonymous
        {
            get
            {
                return Attribute.IsAnonymous(Resolver);
            }
        }

        public override bool IsNullable
        {
            get
            {
                // The exact inverse of IsRequired: optional and prohibited attributes both count
                // as nullable.
                return Attribute.Use != XmlSchemaUse.Required;
            }
        }

        public override bool IsArray
        {
            get
            {
                return false;
            }
        }
    }
}
