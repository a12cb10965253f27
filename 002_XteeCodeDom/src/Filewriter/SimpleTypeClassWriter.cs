/*
 * Generates the C# class for one XML Schema simple type and writes it through a FileBuilder. Write
 * builds the declaration, with its name, Serializable attribute and base type, and adds it to the
 * namespace registered on the builder's compile unit. It then fills the class with constructors
 * chosen by the type's kind, restriction and enumeration checks, enumeration constants, parse
 * methods, nested classes for anonymous member types and implicit casts. A restriction whose base
 * is an unnamed list is handled like a list, and a restriction on a named base defers to that base
 * by recursing through BaseTypeName.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Xml.Schema;
using Xtee.CodeDom.CodeBuilders.SimpleType;
using Xtee.CodeDom.CodeStatements;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.Filewriter
{
    public class SimpleTypeClassWriter : ClassWriter
    {
        readonly CodeNamespace cnsCodeNamespace;

        readonly ICodeBuilder codeBuilder;
        readonly SimpleTypeClassInfo targetClass;
        /// <summary>
        /// One builder serves every constructor, including those collected while recursing through
        /// restriction bases.
        /// </summary>
        readonly ConstructorBuilder constructorBuilder = new ConstructorBuilder();
        
        /// <summary>
        /// Leaves the target, the code builder and the namespace unset; Write depends on all three,
        /// and only the other constructor provides them.
        /// </summary>
        public SimpleTypeClassWriter()
        {
        }

        public SimpleTypeClassWriter(SimpleTypeClassInfo target, string outputPath)
        {
            targetClass = target;

            codeBuilder = new FileBuilder(target, outputPath, CodeBuilderForm.TargetClass);

            cnsCodeNamespace = new CodeNamespace(targetClass.NameInfo.Namespace);
            // The namespace is registered now and filled later, so the types Write adds to it end
            // up in the compile unit that Build emits.
            CodeBuilder.CompileUnit.Namespaces.Add(cnsCodeNamespace);
        }
        
        public ICodeBuilder CodeBuilder
        {
            get { return codeBuilder; }
        }

        /// <summary>
        /// Fills an existing declaration in place and returns it; it also runs for each nested
        /// anonymous class, so nested types get the same kinds of members.
        /// </summary>
        private CodeTypeDeclaration BuildClassContent(SimpleTypeClassInfo clazz, CodeTypeDeclaration classDeclaration)
        {
            var constructors = new List<CodeConstructor>();
            // The class is passed as both root and current type; the root stays fixed while
            // GetConstructors follows restriction bases.
            GetConstructors(clazz, clazz, constructors);

            foreach (var cc in constructors)
            {
                // Parameterless constructors get no restriction or enumeration checks; only
                // constructors taking a value do.
                if (cc.Parameters.Count > 0)
                {
                    new SimpleTypeConstructorContent().AddRestrictionStatements(cc, clazz);
                    new SimpleTypeConstructorContent().AddEnumerations(cc, clazz);
                }
                classDeclaration.Members.Add(cc);
            }

            BuildConstants(classDeclaration, clazz);

            // Every generated class gets TryParse, keyed by its global name.
            classDeclaration.Members.Add(new StaticParseMethodBuilder().GetTryParseMethod(clazz.NameInfo.GlobalName));

            // The Parse method here and the implicit casts below are exclusive: a class based on
            // XsdAnySimpleType gets Parse, and any other class gets the two casts.
            if (clazz.BuiltinBaseClass.FullName == typeof(XsdAnySimpleType).FullName)
                classDeclaration.Members.Add(new StaticParseMethodBuilder().GetSimpleTypeParseMethod(clazz, this));

            // Each anonymous union member or anonymous list item becomes a nested class, built
            // recursively with its own content.
            foreach (var anon in GetAnonymousDefinitions(clazz))
                BuildAnonymousNestedClass(anon, classDeclaration);

            // Only list-variety datatypes get the Parse override, typed by their element type.
            if (clazz.Datatype != null && clazz.Datatype.Variety == XmlSchemaDatatypeVariety.List)
            {
                classDeclaration.Members.Add(
                    new ListTypeMethods().GetParseOverrideMethod(GetListElementType(clazz)));
            }

            if (clazz.BuiltinBaseClass.FullName != typeof(XsdAnySimpleType).FullName)
            {
                classDeclaration.Members.Add(new ImplicitCastMethodBuilder().GetImplicitToRuntimeType(clazz));
                classDeclaration.Members.Add(new ImplicitCastMethodBuilder().GetImplicitToSimpleType(clazz));
            }

            return classDeclaration;
        }

        /// <summary>
        /// Resolves the item type's global name for a list, for a restriction of an unnamed list,
        /// or by recursing into a restriction's named base. Any other case, or a missing item type,
        /// gives an empty string.
        /// </summary>
        public string GetListElementType(SimpleTypeClassInfo swrapper)
        {
            if(swrapper.IsList())
            {
                  var target = ((SimpleListTypeClassInfo) swrapper).BaseItemType;
                  if (target != null) return target.NameInfo.GlobalName;
            }else if(swrapper.IsRestriction())
            {
                // A restriction that is not a SimpleRestrictionTypeClassInfo falls through to the
                // empty result.
                if(swrapper is SimpleRestrictionTypeClassInfo)
                {
                    var restriction = (SimpleRestrictionTypeClassInfo)swrapper;
                    // An empty qualified name marks the base as an inline, unnamed type.
                    if (restriction.BaseType != null &&
                        restriction.BaseType.NameInfo.QualifiedName.IsEmpty)
                    {
                        if (restriction.BaseType is SimpleListTypeClassInfo)
                        {
                            var target = (SimpleListTypeClassInfo) restriction.BaseType;
                            if (target.BaseItemType != null)
                            {
                                return target.BaseItemType.NameInfo.GlobalName;
                            }
                        }
                    }else if(restriction.BaseTypeName != null)
                    {
                        return GetListElementType(restriction.BaseTypeName);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The class is attached to the parent before its content is built; with a null parent it
        /// is returned unattached.
        /// </summary>
        public CodeTypeDeclaration BuildAnonymousNestedClass(SimpleTypeClassInfo target, CodeTypeDeclaration parent)
        {
            CodeTypeDeclaration _class = BuildClassDeclaration(target);

            if(parent != null)
                parent.Members.Add(_class);
            _class.IsClass = true;

            BuildClassContent(target, _class);
            
            return _class;
        }

        /// <summary>
        /// Builds only the declaration header: a public class with the Serializable attribute and
        /// at most one base type. The base defaults to the wrapper's Base global name and is left
        /// off when Base is null.
        /// </summary>
        public CodeTypeDeclaration BuildClassDeclaration(SimpleTypeClassInfo wrapper)
        {
            var ctd = new CodeTypeDeclaration();

            ctd.Name = wrapper.NameInfo.Name;

            ctd.IsClass = true;
            ctd.TypeAttributes = System.Reflection.TypeAttributes.Public;

            ctd.CustomAttributes.Add(new CodeAttributeDeclaration(typeof (SerializableAttribute).FullName));

            if (wrapper.Base != null)
            {
                string baseClassFullName = wrapper.Base.NameInfo.GlobalName;

                if(wrapper.IsRestriction())
                {
                    var restriction = (SimpleRestrictionTypeClassInfo)wrapper;
                    if (restriction.BaseType != null &&
                        restriction.BaseType.NameInfo.QualifiedName.IsEmpty)
                    {
                        if (restriction.BaseType is SimpleListTypeClassInfo)
                        {
                            var target = (SimpleListTypeClassInfo)restriction.BaseType;
                            if(target.BaseItemType != null)
                            {
                                // An anonymous item type is generated as a nested class of this
                                // one, so its name is qualified with this class name. For example,
                                // class Codes with item global name CodesItem gives
                                // global::Xtee.Core.Types.ListTypeBase<Codes.CodesItem>.
                                if (target.BaseItemType.NameInfo.IsAnonymous)
                                {
                                    baseClassFullName = "global::Xtee.Core.Types.ListTypeBase<" 
                                        + wrapper.NameInfo.Name + "." + target.BaseItemType.NameInfo.GlobalName + ">";
                                }else
                                    baseClassFullName = "global::Xtee.Core.Types.ListTypeBase<"
                                        + target.BaseItemType.NameInfo.GlobalName + ">";
                                
                            }
                        }
                    }

                }else if(wrapper.IsList())
                {
                    // A named list derives from ListTypeBase of its element type, as resolved by
                    // GetListElementType.
                    baseClassFullName = "global::Xtee.Core.Types.ListTypeBase<" + GetListElementType(wrapper) + ">";
                }

                if (!string.IsNullOrEmpty(baseClassFullName))
                    ctd.BaseTypes.Add(baseClassFullName);
            }

            return ctd;
        }
        
        /// <summary>
        /// Emits one public const per enumeration facet, in facet order. The name is the
        /// annotation's appinfo text or, failing that, the facet value, run through Pascalize and
        /// then upper-cased. Facets whose name comes out empty are skipped, and when a name
        /// repeats, only its first facet is kept.
        /// </summary>
        private void BuildConstants(CodeTypeDeclaration cls, SimpleTypeClassInfo swrapper)
        {
            var names = new List<string>();
            
            foreach (XmlSchemaEnumerationFacet facet in swrapper.EnumerationFacets)
            {
                Type type = swrapper.RuntimeType;
                // Only numbers, bool and char can be constants besides strings, so the values of any
                // other runtime type (IComparable, DateTime, TimeSpan, byte[]) are emitted as
                // strings.
                if (!type.IsPrimitive && type != typeof(decimal))
                    type = typeof(string);

                string nameCandidate = facet.Annotation.FindAppInfo();
                if (string.IsNullOrEmpty(nameCandidate))
                    nameCandidate = facet.Value;
                if (string.IsNullOrEmpty(nameCandidate) || string.IsNullOrEmpty(nameCandidate.Pascalize())) // empty values
                    continue;

                var constName = nameCandidate.Pascalize().ToUpper();
                if (names.Contains(constName)) // eliminate duplicates
                    continue;
                
                names.Add(constName);

                // The value below is converted to the adjusted type with the invariant culture; a
                // value that does not parse, such as abc for an int type, throws and stops the
                // class build.
                CodeMemberField field = new CodeMemberField(type, constName);

                // CodeMemberField starts out private and final; the access and scope bits are
                // cleared first so the result is exactly public const.
                field.Attributes = (field.Attributes & ~MemberAttributes.AccessMask &
                                    ~MemberAttributes.ScopeMask) | MemberAttributes.Public | MemberAttributes.Const;

                // The value is written as a C# literal of the constant's type (escaped string,
                // 1.5m, 1.5F ...).
                field.InitExpression = new CodePrimitiveExpression(Convert.ChangeType(facet.Value, type, CultureInfo.InvariantCulture));

                cls.Members.Add(field);
            }

        }

        /// <summary>
        /// Lists the simple types that need nested classes: every anonymous base type of a union,
        /// or the anonymous item type of a restriction on an unnamed list. Any other type gives an
        /// empty list.
        /// </summary>
        public List<SimpleTypeClassInfo> GetAnonymousDefinitions(SimpleTypeClassInfo swrapper)
        {
            var returnVal = new List<SimpleTypeClassInfo>();

            if (swrapper.IsUnion())
            {
               var union = (SimpleUnionTypeClassInfo)swrapper;
                for (var i =0;i<union.BaseTypes.Count;i++)
                {
                    SimpleTypeClassInfo baseType = union.BaseTypes[i];

                    if (baseType.NameInfo.IsAnonymous)
                    {
                        returnVal.Add(baseType);
                    }
                }

            }else if (swrapper.IsRestriction())
            {

                var restriction = (SimpleRestrictionTypeClassInfo)swrapper;

                if (restriction.BaseType != null &&
                    restriction.BaseType.NameInfo.QualifiedName.IsEmpty)
                {
                    if (restriction.BaseType is SimpleListTypeClassInfo)
                    {
                        var target = (SimpleListTypeClassInfo)restriction.BaseType;
                        if (target.BaseItemType != null)
                        {
                            if (target.BaseItemType.NameInfo.IsAnonymous)
                            {
                                returnVal.Add(target.BaseItemType);
                            }
                        }
                    }
                }

            }
           
            return returnVal;
        }

        /// <summary>
        /// Appends the constructors for root to the list, choosing by kind in this order: union,
        /// list, type with a base or built-in base, restriction. Because the built-in check comes
        /// before the restriction check, a restriction that passes it is handled there.
        /// </summary>
        public void GetConstructors(SimpleTypeClassInfo root, SimpleTypeClassInfo swrapper, List<CodeConstructor> constructors)
        {
            if (swrapper.IsUnion())
            {
                var union = (SimpleUnionTypeClassInfo)swrapper;
                if (union.MemberTypes != null)
                {
                    // Each named union member gives a constructor typed by its runtime type and
                    // global name.
                    for (int i = 0; i <= union.MemberTypes.Count - 1; i++)
                        constructors.Add(constructorBuilder.GetParameterizedConstructor(union.MemberTypes[i].RuntimeType.FullName,
                                                            union.MemberTypes[i].NameInfo.GlobalName));

                }

                // Inline union members (the base types) get a constructor each.
                if (union.BaseTypes != null)
                {

                    // Inline members use their plain Name, the same name BuildClassDeclaration
                    // gives a nested anonymous class.
                    for (int i = 0; i <= union.BaseTypes.Count - 1; i++)
                    {
                        SimpleTypeClassInfo bt = union.BaseTypes[i];

                        constructors.Add(constructorBuilder.GetParameterizedConstructor(bt.RuntimeType.FullName,
                                                                     bt.NameInfo.Name));
                    }
                }

                constructors.Add(constructorBuilder.GetEmptyConstructor(typeof(string).FullName));
                // The parse constructor is built for root, not for the union being visited.
                constructors.Add(constructorBuilder.GetParseConstructor(root));

            } else if(swrapper.IsList())
            {
                var list = (SimpleListTypeClassInfo)swrapper;
                // A list without an item type gets no constructors.
                if(list.BaseItemType != null)
                {
                    constructors.Add(constructorBuilder.GetStringConstructor());
                    constructors.Add(constructorBuilder.GetEmptyConstructor(
                    "System.Collections.Generic.List<" + list.BaseItemType.NameInfo.GlobalName + ">"));

                    constructors.Add(constructorBuilder.GetParameterizedConstructor(null, "System.Collections.Generic.IList<"
                        + list.BaseItemType.NameInfo.GlobalName + ">"));
                }
               
            }
            else if (swrapper.HasBaseOrBaseIsBuiltInType)
            {
                // String-typed values get no typed constructor; the string constructor below is
                // still added.
                if(swrapper.RuntimeType.FullName != "System.String")
                    constructors.Add(constructorBuilder.GetParameterizedConstructor(null, swrapper.RuntimeType.FullName));


                constructors.Add(constructorBuilder.GetStringConstructor());
                constructors.Add(constructorBuilder.GetEmptyConstructor(swrapper.RuntimeType.FullName));
            }else if(swrapper.IsRestriction())
            {
                var restriction = (SimpleRestrictionTypeClassInfo) swrapper;

                if (restriction.BaseType != null &&
                    restriction.BaseType.NameInfo.QualifiedName.IsEmpty)
                {
                    if (restriction.BaseType is SimpleListTypeClassInfo)
                    {
                        var target = (SimpleListTypeClassInfo)restriction.BaseType;
                        if (target.BaseItemType != null)
                        {
                            constructors.Add(constructorBuilder.GetStringConstructor());
                            constructors.Add(constructorBuilder.GetEmptyConstructor(
                            "System.Collections.Generic.List<" + target.BaseItemType.NameInfo.GlobalName + ">"));

                            constructors.Add(constructorBuilder.GetParameterizedConstructor(null, "System.Collections.Generic.IList<"
                                + target.BaseItemType.NameInfo.GlobalName + ">"));
                        }
                    }
                }else if(restriction.BaseTypeName != null)
                {
                    // A restriction on a named base takes that base's constructors, with root
                    // unchanged so that a union base still builds its parse constructor for this
                    // class.
                    GetConstructors(root, restriction.BaseTypeName, constructors);
                }
            }
        }

        /// <summary>
        /// Returns this for chaining; the file is produced only if a code builder exists.
        /// </summary>
        public override ClassWriter Write()
        {
            BuildClass(targetClass);

            if (CodeBuilder != null)
            {
                CodeBuilder.Build();
            }

            return this;
        }

        /// <summary>
        /// The declaration joins the namespace before BuildClassContent fills it in place.
        /// </summary>
        private void BuildClass(SimpleTypeClassInfo target)
        {
            CodeTypeDeclaration classDeclaration = BuildClassDeclaration(target);
            cnsCodeNamespace.Types.Add(classDeclaration);
            BuildClassContent(target, classDeclaration);
        }
    }
}
