/*
 * Gives a single view of simple-type facts, such as base type, facets, list item type and union
 * members, for either an XSD simple type or a complex type with simple content. The public
 * constructor stores whichever of the two it receives, and AsGeneric returns that one. Restriction
 * data comes from GetRestrictionProperty, which reads the simple-type restriction or the
 * simple-content restriction as fits the held type. GetBuiltInXsdBaseClass climbs the base-type
 * chain with lightweight wrappers until it reaches a type that TypeMappings can map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Schema;

namespace Xtee.CodeDom.Wrapper
{
    public class XmlSchemaSimpleTypeWrapper
    {
        private readonly XmlSchemaSimpleType simpleType;
        /// <summary>
        /// Exactly one of simpleType and complexType is set. With the public constructor, the other
        /// is null because its "as" cast failed.
        /// </summary>
        private XmlSchemaComplexType complexType;

        private XmlSchemaType AsGeneric()
        {
            XmlSchemaType t;
            if (simpleType == null) t = complexType;
            else t = simpleType;
            return t;
        }

        /// <summary>
        /// The two private constructors are used only while climbing base types in
        /// GetBuiltInXsdBaseClass, and they leave Resolver unset.
        /// </summary>
        private XmlSchemaSimpleTypeWrapper(XmlSchemaSimpleType simpleType)
        {
            this.simpleType = simpleType;
        }

        private XmlSchemaSimpleTypeWrapper(XmlSchemaComplexType complexType)
        {
            this.complexType = complexType;
        }

        public ISchemaObjectResolver Resolver { get; private set; }

        public XmlSchemaSimpleTypeWrapper(XmlSchemaType type, ISchemaObjectResolver resolver)
        {
            if (resolver == null) throw new ArgumentNullException("resolver");
            Resolver = resolver;
            this.simpleType = type as XmlSchemaSimpleType;
            this.complexType = type as XmlSchemaComplexType;
            // Any type that is neither a simple type nor a complex type makes both casts null and
            // is rejected here.
            if (AsGeneric() == null)
            {
                throw new ArgumentException("Only simpleType or complexType");
            }
        }

        public XmlQualifiedName QualifiedName
        {
            get { return AsGeneric().QualifiedName; }
        }

        public bool HasBaseOrBaseIsBuiltinType()
        {
            var type = AsGeneric();
            // True in any of these cases: the base has a non-empty name that TypeMappings maps to
            // an XSD type and on to a runtime type; the type is not derived (DerivedBy Empty) or
            // is derived by extension; or the base is xs:anySimpleType.
            return
                (type.BaseXmlSchemaType != null && !type.BaseXmlSchemaType.QualifiedName.IsEmpty && TypeMappings.GetXsdType(type.BaseXmlSchemaType.QualifiedName) != null && TypeMappings.GetRuntimeType(TypeMappings.GetXsdType(type.BaseXmlSchemaType.QualifiedName)) != null) ||
                type.DerivedBy == XmlSchemaDerivationMethod.Empty || type.DerivedBy == XmlSchemaDerivationMethod.Extension || (type.BaseXmlSchemaType != null && type.BaseXmlSchemaType.QualifiedName == new XmlQualifiedName("anySimpleType", XmlSchema.Namespace));
        }

        public List<XmlSchemaEnumerationFacet> GetEnumerationFacets()
        {
            var facets = this.Facets;
            // Facets is null whenever the content is not a restriction, for example a list or a
            // union, so those types yield an empty list.
            if (facets == null)
            {
                return new List<XmlSchemaEnumerationFacet>();
            }
            else return new List<XmlSchemaEnumerationFacet>(this.Facets.OfType<XmlSchemaEnumerationFacet>().ToList());
        }

        private IEnumerable<XmlSchemaEnumerationFacet> GetFacets(XmlSchemaObjectCollection facets)
        {
            return facets.OfType<XmlSchemaEnumerationFacet>();
        }

        /// <summary>
        /// Each pass checks the current type. If HasBuiltInType accepts its name and TypeMappings
        /// has an XSD class for it, that class is returned. Otherwise the walk moves to the base
        /// type. For example, a restriction of xs:string moves from the named type to xs:string and
        /// returns its mapping. The loop ends only by returning or by throwing.
        /// </summary>
        public Type GetBuiltInXsdBaseClass()
        {
            var isBuiltIn = false;
            var wrapper = this;
            do
            {
                var type = wrapper.AsGeneric();

                isBuiltIn = wrapper.InheritsFromXsdBuiltInType();
                if (isBuiltIn)
                {
                    var xsdType = TypeMappings.GetXsdType(type.QualifiedName.Name, type.QualifiedName.Namespace);
                    if (xsdType != null) return xsdType;
                    if (xsdType == null)
                    {
                        // A name that looks built-in but has no TypeMappings entry is treated as
                        // not built-in, so the walk continues to its base.
                        isBuiltIn = false;
                    }
                }

                if (type.BaseXmlSchemaType != null)
                {
                    if (type.BaseXmlSchemaType is XmlSchemaComplexType)
                    {
                        wrapper = new XmlSchemaSimpleTypeWrapper((XmlSchemaComplexType)type.BaseXmlSchemaType);
                    }
                    else if (type.BaseXmlSchemaType is XmlSchemaSimpleType)
                    {
                        wrapper = new XmlSchemaSimpleTypeWrapper((XmlSchemaSimpleType)type.BaseXmlSchemaType);
                    }
                    else
                    {
                        // A missing base, or a base that is neither simple nor complex, ends the
                        // walk with NotImplementedException.
                        throw new NotImplementedException("Cannot find Xsd [" + type.QualifiedName.Name + "] builtin class");
                    }
                }
                else
                {
                    throw new NotImplementedException("Cannot find Xsd [" + type.QualifiedName.Name + "] builtin class");
                }
            } while (!isBuiltIn);
            throw new NotImplementedException("Cannot find Xsd builtin class");
        }

        private bool InheritsFromXsdBuiltInType()
        {
            return XmlSchemaTypeExtensions.HasBuiltInType(AsGeneric().QualifiedName);
        }

        public XmlSchemaDerivationMethod DerivedBy { get { return AsGeneric().DerivedBy; } }

        public XmlSchemaDatatype Datatype { get { return AsGeneric().Datatype; } }

        public XmlSchemaType BaseXmlSchemaType { get { return AsGeneric().BaseXmlSchemaType; } }

        public XmlSchemaType BaseType { get { return GetRestrictionProperty(x => x.BaseType, y => y.BaseType); } }

        /// <summary>
        /// Returns default(T), which is null for the reference types used here, when the content is
        /// not a restriction.
        /// </summary>
        private T GetRestrictionProperty<T>(Func<XmlSchemaSimpleTypeRestriction, T> fromTypeRestriction, Func<XmlSchemaSimpleContentRestriction, T> fromContentRestriction)
        {
            if (simpleType != null)
            {
                if (simpleType.Content is XmlSchemaSimpleTypeRestriction)
                {
                    return fromTypeRestriction((XmlSchemaSimpleTypeRestriction)simpleType.Content);
                }
                else return default(T);
            }
            if (complexType != null)
            {
                // For a complex type, the content model is cast to XmlSchemaSimpleContent, so this
                // wrapper expects complex types to have simple content.
                var simpleContent = (XmlSchemaSimpleContent)complexType.ContentModel;
                if (simpleContent.Content is XmlSchemaSimpleContentRestriction)
                {
                    return fromContentRestriction((XmlSchemaSimpleContentRestriction)simpleContent.Content);
                }
                else return default(T);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads list data only from simple types. Complex types always throw, and a non-list
        /// simple type yields default(T).
        /// </summary>
        private T GetTypeListProperty<T>(Func<XmlSchemaSimpleTypeList, T> fromSimpleType, Func<XmlSchemaSimpleTypeList, T> fromComplexType)
        {
            if (simpleType != null)
            {
                if ((this.simpleType.Content) is XmlSchemaSimpleTypeList)
                {
                    return fromSimpleType((XmlSchemaSimpleTypeList)this.simpleType.Content);
                }
                else return default(T);
            }
            if (complexType != null)
            {
                throw new NotImplementedException("content should be handled something of  of list");
            }

            throw new NotImplementedException();
        }

        public XmlQualifiedName BaseTypeName { get { return this.GetRestrictionProperty(x => x.BaseTypeName, y => y.BaseTypeName); } }

        public XmlSchemaObjectCollection Facets { get { return this.GetRestrictionProperty(x => x.Facets, y => y.Facets); } }

        public XmlSchemaType BaseItemType { get { return GetTypeListProperty(x => x.BaseItemType, y => y.BaseItemType); } }

        public IEnumerable<XmlQualifiedName> MemberTypes
        {
            get
            {
                if (this.simpleType != null)
                {
                    if ((this.simpleType.Content) is XmlSchemaSimpleTypeUnion)
                    {
                        // A union that gives no memberTypes attribute (inline member types only)
                        // yields an empty array rather than null. A non-union simple type yields
                        // an empty list.
                        return ((XmlSchemaSimpleTypeUnion)this.simpleType.Content).MemberTypes ?? new XmlQualifiedName[0];
                    }
                    else return new List<XmlQualifiedName>();
                }

                throw new NotImplementedException("not implemented for complext type."
                    );
            }
        }

        public XmlSchemaObjectCollection BaseTypes
        {
            get
            {
                if (this.simpleType != null)
                {
                    if ((this.simpleType.Content) is XmlSchemaSimpleTypeUnion)
                    {
                        // BaseTypes holds the union's inline member type definitions, while
                        // MemberTypes holds the named ones. A complex type throws, as with
                        // MemberTypes.
                        return ((XmlSchemaSimpleTypeUnion)this.simpleType.Content).BaseTypes;
                    }
                    else return new XmlSchemaObjectCollection();
                }

                throw new NotImplementedException("not implemented for complext type."
                    );
            }
        }
    }
}
