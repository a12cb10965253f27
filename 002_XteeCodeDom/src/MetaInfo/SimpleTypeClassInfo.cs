/*
 * Builds code-generation metadata for XSD simple types. Load wraps a schema type and reads its
 * built-in base class, datatype and enumeration facets. It then branches on the derivation method
 * to build union, list, restriction or plain info, loading base, member, item and restricting
 * types through the same Load. The constructor gets the runtime type from the built-in base class
 * and names anonymous types, while CreateWriter and FileResolver pass the result to the
 * file-writing side.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;
using Xtee.Core;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.MetaInfo
{
    /// <summary>
    /// MetaInfo om een simple type class te kunnen genereren
    /// </summary>
    public class SimpleTypeClassInfo : ClassInfo
    {
        /// <summary>
        /// builtinBaseClass must declare a public static parameterless GetRuntimeType returning a
        /// Type; if GetMethod finds none it returns null and the Invoke call throws. baze may be
        /// null when the schema type has no simple-type base.
        /// </summary>
        public SimpleTypeClassInfo(EntityClassNameInfo nameInfo, Type builtinBaseClass, SimpleTypeClassInfo baze, string classNameIfAnonymous = "")
            : base(nameInfo)
        {
            if (nameInfo == null)
            {
                throw new ArgumentNullException("nameInfo");
            }
            if (builtinBaseClass == null)
            {
                throw new ArgumentNullException("builtinBaseClass");
            }
            Base = baze;
            BuiltinBaseClass = builtinBaseClass;
            // The null target makes this a static call; its result also drives the fallback name
            // for anonymous types below.
            RuntimeType = (Type)BuiltinBaseClass.GetMethod("GetRuntimeType").Invoke(null, new object[0]);

            // An explicit name wins; otherwise an anonymous type whose runtime type is Int32 is
            // named "Int32Type".
            if (nameInfo.IsAnonymous && !String.IsNullOrEmpty(classNameIfAnonymous))
                nameInfo.SetName(classNameIfAnonymous);
            if (nameInfo.IsAnonymous && String.IsNullOrEmpty(classNameIfAnonymous))
                nameInfo.SetName(RuntimeType.Name + "Type");
        }

        public Type BuiltinBaseClass { get; private set; }


        public Type RuntimeType { get; private set; }

        public SimpleTypeClassInfo Base { get; private set; }

        /// <summary>
        /// Datatype, EnumerationFacets and HasBaseOrBaseIsBuiltInType are filled only by the object
        /// initializers in Load; an instance built directly through the constructor leaves them
        /// null or false.
        /// </summary>
        public List<XmlSchemaEnumerationFacet> EnumerationFacets { get; private set; }

        public XmlSchemaDatatype Datatype { get; private set; }

        public bool HasBaseOrBaseIsBuiltInType { get; private set; }

        /// <summary>
        /// True when the qualified name is not an XSD built-in type.
        /// </summary>
        public bool IsUserDefined()
        {
            return !NameInfo.QualifiedName.HasBuiltInType();
        }

        public EntityClassNameInfo NameInfo
        {
            get
            {
                // The as-cast yields null if the base stored a name info of another type.
                return GetNameInfo() as EntityClassNameInfo;
            }
        }
        /// <param name="type">type kan zowel een simpletype als een complextype zijn</param>
        public static SimpleTypeClassInfo Load(XmlSchemaType type, ISchemaObjectResolver resolver, string classNameIfAnonymous = "")
        {
            // Returning null lets the recursive calls below pass absent base, item or restricting
            // types without a check.
            if (type == null)
                return null;
            var wrapper = new XmlSchemaSimpleTypeWrapper(type, resolver);
            var info = new EntityClassNameInfo(wrapper.QualifiedName, false, resolver);
            var xsdBaseClass = wrapper.GetBuiltInXsdBaseClass();
            var hasBaseOrBaseIsBuiltInType = wrapper.HasBaseOrBaseIsBuiltinType();
            XmlSchemaDatatype datatype = wrapper.Datatype;
            List<XmlSchemaEnumerationFacet> enumerationFacets = wrapper.GetEnumerationFacets();
            
            var anonymousClassName = classNameIfAnonymous;
            
            // Each branch loads its related types recursively before building the subclass, so a
            // base chain is walked until a type with no simple-type base is reached.
            if (wrapper.DerivedBy == XmlSchemaDerivationMethod.Union)
            {
                var baze = GetSimpletypeBase(wrapper);
                List<SimpleTypeClassInfo> memberTypes = new List<SimpleTypeClassInfo>();
                List<SimpleTypeClassInfo> baseTypes = new List<SimpleTypeClassInfo>();
                foreach (var memberType in wrapper.MemberTypes)
                {
                    // Every member type must resolve; an unresolved member stops loading of the
                    // whole union. A built-in member (xs:int) is not in the schema set.
                    var schemaObject = memberType.HasBuiltInType() ? XmlSchemaType.GetBuiltInSimpleType(memberType) : memberType.ToSchemaType(resolver);
                    // Onbekende typen worden niet gevonden
                    if (schemaObject == null)
                    {
                        throw new Exception("Unable to find type : " + memberType);
                    }
                    // The cast assumes every member is a simple type; a complex type here throws
                    // InvalidCastException.
                    memberTypes.Add(Load((XmlSchemaSimpleType)schemaObject, resolver, ""));
                }
                foreach (var item in wrapper.BaseTypes)
                {
                    var schemaObject = (XmlSchemaSimpleType)item;
                    baseTypes.Add(Load(schemaObject, resolver, ""));
                }
                return new SimpleUnionTypeClassInfo(info, xsdBaseClass, baze, memberTypes, baseTypes, anonymousClassName)
                           {
                               Datatype = datatype,
                               EnumerationFacets = enumerationFacets,
                               HasBaseOrBaseIsBuiltInType = hasBaseOrBaseIsBuiltInType
                           };
            }
            else if (wrapper.DerivedBy == XmlSchemaDerivationMethod.List)
            {
                var baze = GetSimpletypeBase(wrapper);
                // The list's item type becomes its own SimpleTypeClassInfo, loaded with no
                // anonymous name.
                var baseItemType = Load(wrapper.BaseItemType, resolver, "");
                return new SimpleListTypeClassInfo(info, xsdBaseClass, baze, baseItemType, anonymousClassName)
                   {
                       Datatype = datatype,
                       EnumerationFacets = enumerationFacets,
                       HasBaseOrBaseIsBuiltInType = hasBaseOrBaseIsBuiltInType
                   };
            }
            else if (wrapper.DerivedBy == XmlSchemaDerivationMethod.Restriction)
            {
                var baze = GetSimpletypeBase(wrapper);
                // content comes from the wrapper's BaseType object, while restrictingBase comes
                // from resolving BaseTypeName; either is null when Load receives null.
                var content = Load(wrapper.BaseType, resolver, "");
                var baseTypeSchema = wrapper.BaseTypeName.ToSchemaType(resolver);

                var restrictingBase = Load(baseTypeSchema, resolver, "");
                return new SimpleRestrictionTypeClassInfo(info, xsdBaseClass, baze, content, restrictingBase, wrapper.Facets, anonymousClassName)
                {
                    Datatype = datatype,
                    EnumerationFacets = enumerationFacets,
                    HasBaseOrBaseIsBuiltInType = hasBaseOrBaseIsBuiltInType
                };
            }
            else if ((wrapper.DerivedBy == XmlSchemaDerivationMethod.Empty)||(wrapper.DerivedBy == XmlSchemaDerivationMethod.Extension))
            {
                var baze = GetSimpletypeBase(wrapper);
                return new SimpleTypeClassInfo(info, xsdBaseClass, baze, anonymousClassName)
                {
                    Datatype = datatype,
                    EnumerationFacets = enumerationFacets,
                    HasBaseOrBaseIsBuiltInType = hasBaseOrBaseIsBuiltInType
                };
            }
            // Any other derivation method, such as All or Substitution, stops loading.
            throw new NotImplementedException(wrapper.DerivedBy.ToString());
        }

        /// <summary>
        /// Uses the wrapper's own resolver, so the base is resolved against the same schema set as
        /// the derived type.
        /// </summary>
        public static SimpleTypeClassInfo GetSimpletypeBase(XmlSchemaSimpleTypeWrapper schematypewrapper)
        {
            if (schematypewrapper.BaseXmlSchemaType != null)
            {
                return Load(schematypewrapper.BaseXmlSchemaType, schematypewrapper.Resolver, "");
                
            }
            return null;
        }

        /// <summary>
        /// Classification goes by runtime subclass, so these checks agree with the branch Load
        /// took.
        /// </summary>
        public virtual bool IsUnion()
        {
            return (this) is SimpleUnionTypeClassInfo;
        }

        public virtual bool IsList()
        {
            return (this) is SimpleListTypeClassInfo;
            
        }

        public virtual bool IsRestriction()
        {
            return (this) is SimpleRestrictionTypeClassInfo;
        }

        public override ClassWriter CreateWriter(string rootPath, string serializersRootPath, CodeBuilderForm form)
        {
            // Every kind of simple type, including unions, lists and restrictions, gets the same
            // writer rooted at rootPath.
            return new SimpleTypeClassWriter(this, rootPath);
        }

        public override IFileNameResolver FileResolver
        {
            // A new resolver is created on every read of this property.
            get { return new SimpleTypeClassInfoFileNameResolver(); }
        }

        public bool IsAnonymous
        {
            get { return NameInfo.IsAnonymous; }
        }
    }
}
