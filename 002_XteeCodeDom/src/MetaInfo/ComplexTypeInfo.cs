/*
 * Describes a complex XSD type used as the type of an element and decides whether the generator
 * treats it as user defined. Only two shapes can qualify: simple-content types without attributes,
 * and array wrapper types. The answer is worked out once by IsComplexTypeUserDefined and cached in
 * a nullable flag.
 */
using System.Xml.Schema;
using Xtee.Core;
using Xtee.CodeDom.Wrapper;

namespace Xtee.CodeDom.MetaInfo
{
    public class ComplexTypeInfo : TypeInfo
    {
        private readonly XmlSchemaComplexType _xmlSchemaComplexType;
        private bool? _isUserDefined;

        public ComplexTypeInfo(string fullName, XmlSchemaComplexType xmlSchemaComplexType, SchemaObjectClassInfo owner) : base(fullName, xmlSchemaComplexType, owner)
        {
            _xmlSchemaComplexType = xmlSchemaComplexType;
        }

        public override bool IsUserDefined
        {
            get
            {
                // A non-null flag means the answer was already computed.
                if (_isUserDefined != null)
                    return _isUserDefined.Value;

                // Only simple-content types without attributes and array wrappers can be user
                // defined. Every other complex type yields false.
                if (_xmlSchemaComplexType.ContentModel is XmlSchemaSimpleContent && !_xmlSchemaComplexType.IsSimpleContentWithAttributes())
                {
                    // Assigning to the bool? field yields a bool?; the ?? converts it back to bool
                    // and never takes the default branch.
                    return (_isUserDefined = IsComplexTypeUserDefined()) ?? default(bool);
                }

                if (_xmlSchemaComplexType.IsArray())
                {
                    return (_isUserDefined = IsComplexTypeUserDefined()) ?? default(bool);
                }

                return (_isUserDefined = false) ?? default(bool);
            }
        }

        public override bool IsAbstract
        {
            get
            {
                return _xmlSchemaComplexType.IsAbstract;
            }
        }

        /// <summary>
        /// Simple content counts when it extends or restricts an XSD built-in type. An array counts
        /// when its item element has a named non-built-in simple type, or an inline simple or
        /// complex type.
        /// </summary>
        private bool IsComplexTypeUserDefined()
        {
            if (_xmlSchemaComplexType.ContentModel?.Content is XmlSchemaSimpleContentExtension)
            {
                var xmlSchemaSimpleContentExtension = (XmlSchemaSimpleContentExtension) _xmlSchemaComplexType.ContentModel.Content;
                return xmlSchemaSimpleContentExtension.BaseTypeName.HasBuiltInType();
            }

            // A restriction is judged the same way as an extension: only its base type name
            // matters.
            if (_xmlSchemaComplexType.ContentModel?.Content is XmlSchemaSimpleContentRestriction)
            {
                var xmlSchemaSimpleContentRestriction = (XmlSchemaSimpleContentRestriction)_xmlSchemaComplexType.ContentModel.Content;
                return xmlSchemaSimpleContentRestriction.BaseTypeName.HasBuiltInType();
            }

            // Reached only for array wrappers, since simple-content types return above.
            var wrapper = new XmlSchemaArrayItemTypeWrapper(_xmlSchemaComplexType, Resolver);
            var itemTypeName = wrapper.GetArrayElement().SchemaTypeName;

            if (!itemTypeName.IsEmpty)
            {
                // A named item type that resolves to a complex type falls through to false.
                if (wrapper.GetArrayElement().ElementSchemaType is XmlSchemaSimpleType)
                {
                    // For example, items of xs:string give false, while items of a named schema
                    // simple type give true.
                    return !wrapper.GetArrayElement().ElementSchemaType.QualifiedName.HasBuiltInType();
                }
            }
            else if (wrapper.GetArrayElement().SchemaType is XmlSchemaSimpleType || wrapper.GetArrayElement().SchemaType is XmlSchemaComplexType)
            {
                // An unnamed item type means the item type is declared inline in the array
                // element.
                return true;
            }

            // Covers named complex item types and items with neither a type name nor an inline
            // type.
            return false;
        }
    }
}
