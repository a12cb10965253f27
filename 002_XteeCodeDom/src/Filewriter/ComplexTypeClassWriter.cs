/*
 * Turns one schema complex type into CodeDOM declarations for a partial model class and a matching
 * serializer class. The constructor creates one FileBuilder per requested form. Write then fills
 * those builders' compile units and calls Build on each. BuildClass and BuildAnonymousNestedClass
 * recurse through anonymous types. Each pass of BuildClassContent adds properties and constructors
 * to the class, and adds attribute, text and element read/write statements to the serializer.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using Xtee.CodeDom.CodeBuilders;
using Xtee.CodeDom.CodeStatements;
using Xtee.CodeDom.CodeBuilders.SimpleType;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope.Header;
using Xtee.Core.Types;

namespace Xtee.CodeDom.Filewriter
{
    public class ComplexTypeClassWriter : ClassWriter
    {
        private readonly SchemaObjectClassInfo _targetSchemaObjectClass;
        /// <summary>
        /// Flag set that selects the outputs: the model class, the serializer, or both.
        /// </summary>
        private readonly CodeBuilderForm _forms;
        /// <summary>
        /// Holds at most one builder per form, so the SingleOrDefault lookup in AddToCompileUnit
        /// cannot find two.
        /// </summary>
        private IEnumerable<ICodeBuilder> _codeBuilders;

        public ComplexTypeClassWriter(SchemaObjectClassInfo targetSchemaObjectClass, string modelRootPath, string serializersRootPath)
            : this(targetSchemaObjectClass, modelRootPath, serializersRootPath, CodeBuilderForm.All)
        {
        }

        public ComplexTypeClassWriter(SchemaObjectClassInfo targetSchemaObjectClass, string modelRootPath, string serializersRootPath, CodeBuilderForm forms)
        { 
            _forms = forms;
            _targetSchemaObjectClass = targetSchemaObjectClass;
            // ToList runs the lazy iterator once, so Write and AddToCompileUnit see the same
            // builder instances.
            _codeBuilders = CreateBuilders(modelRootPath, serializersRootPath).ToList();
        }

        public override ClassWriter Write()
        {
            BuildClass(_targetSchemaObjectClass);
            // Declarations must be in the compile units before any builder builds. The writer is
            // returned for chaining.
            CodeBuilders.Each(x => x.Build());
            return this;
        }

        private IEnumerable<FileBuilder> CreateBuilders(string rootPath, string serializersRootPath)
        {
            if (GeneratesTargetClass)
            {
                // Message classes place their model file under the serializers root, not the model
                // root.
                yield return new FileBuilder(_targetSchemaObjectClass, _targetSchemaObjectClass.IsMessage ? serializersRootPath : rootPath, CodeBuilderForm.TargetClass);
            }
            if (GeneratesTargetSerializer)
            {
                yield return new FileBuilder(_targetSchemaObjectClass, serializersRootPath, CodeBuilderForm.TargetSerializer);
            }
        }

        /// <summary>
        /// For example, forms = TargetSerializer gives false here, so only a serializer builder
        /// exists.
        /// </summary>
        public bool GeneratesTargetClass { get { return (_forms & CodeBuilderForm.TargetClass) == CodeBuilderForm.TargetClass; } }

        public bool GeneratesTargetSerializer { get { return (_forms & CodeBuilderForm.TargetSerializer) == CodeBuilderForm.TargetSerializer; } }

        public IEnumerable<ICodeBuilder> CodeBuilders { get { return _codeBuilders; } }

        private void AddToCompileUnit(CodeBuilderForm target, CodeTypeDeclaration declaration)
        {
            var codeNamespaceModel = new CodeNamespace(_targetSchemaObjectClass.NameInfo.Namespace);
            codeNamespaceModel.Types.Add(declaration);
            // If no builder exists for the form, the declaration is still built but dropped. Each
            // call wraps it in its own CodeNamespace, named from the target class's namespace.
            var builder = CodeBuilders.SingleOrDefault(x => x.Form.Equals(target));
            if (builder != null) builder.CompileUnit.Namespaces.Add(codeNamespaceModel);
        }

        /// <summary>
        /// Globally unique anonymous types recurse here and land in the same compile units as
        /// separate top-level classes. Other anonymous types are nested inside this declaration.
        /// </summary>
        private void BuildClass(SchemaObjectClassInfo info)
        {
            var declaration = BuildClassDeclaration(info);
            AddToCompileUnit(CodeBuilderForm.TargetClass, declaration);
            // parentClass is null for a top-level class, so AddSerializerAttribute takes its
            // qualified-name branch.
            var serializerDeclaration = BuildSerializer(info, declaration.Name, null);
            BuildClassContent(info, declaration, serializerDeclaration);
            foreach (var x in info.GetAnonymousClasses())
            {
                BuildAnonymousNestedClass(x, declaration, serializerDeclaration);
            }
            foreach (var x in info.GetSimpleTypeAnonymousClasses())
            {
                new SimpleTypeClassWriter().BuildAnonymousNestedClass(x, declaration);
            }
            foreach (var x in info.GetGloballyUniqueAnonymousClasses())
            {
                BuildClass(x);
            }
        }

        /// <summary>
        /// Registers the serializer in the TargetSerializer compile unit. BuildAnonymousNestedClass
        /// skips this step, so nested serializers reach output only through their parent
        /// serializer.
        /// </summary>
        public CodeTypeDeclaration BuildSerializer(SchemaObjectClassInfo schemaObjectClassInfo, string parentClassName, CodeTypeDeclaration parentClass)
        {
            var serDeclaration = BuildSerializerDeclaration(schemaObjectClassInfo, parentClassName, parentClass);
            AddToCompileUnit(CodeBuilderForm.TargetSerializer, serDeclaration);

            return serDeclaration;
        }

        private CodeTypeDeclaration BuildSerializerDeclaration(SchemaObjectClassInfo schemaObjectClassInfo, string parentClassName, CodeTypeDeclaration parentClass)
        {
            var serializerCodeBuilder = new SerializerCodeBuilder();
            var serializerCodeType = new CodeTypeDeclaration();
            // For example, a class named Item gets ItemSerializer.
            serializerCodeType.Name = schemaObjectClassInfo.NameInfo.Name + "Serializer";

            serializerCodeType.IsClass = true;

            var classToSerializeName = schemaObjectClassInfo.NameInfo.Name;

            // Anonymous classes are referenced through their container's full parent path joined
            // with a dot, because they are nested types.
            if (schemaObjectClassInfo.IsAnonymous)
            {
                classToSerializeName = schemaObjectClassInfo.NestContainer.GetFullParentPath() + "." + classToSerializeName;
            }
           
            // An extension's serializer derives from the base type's serializer, so the serializer
            // hierarchy follows the model hierarchy. Its constructor and property are built in
            // their override form.
            if (schemaObjectClassInfo.Extension != null)
            {
                string basetypeName = schemaObjectClassInfo.Extension.NameInfo.GlobalName + "Serializer";
                serializerCodeType.BaseTypes.Add(basetypeName);
                serializerCodeType.Members.Add(serializerCodeBuilder.GetSerializerConstructor(classToSerializeName, true));
                serializerCodeType.Members.Add(serializerCodeBuilder.GetSerializedClassOverrideProperty(classToSerializeName));
            }
            else
            {
                serializerCodeType.Members.Add(serializerCodeBuilder.GetSerializerConstructor(classToSerializeName));
                serializerCodeType.Members.Add(serializerCodeBuilder.GetSerializedClassField(classToSerializeName));
                // Root serializers hold the serialized instance in a field and derive from
                // AbstractXteeSerializable, written with the global:: prefix.
                serializerCodeType.BaseTypes.Add("global::" + typeof (AbstractXteeSerializable).FullName);
            }

            AddSerializerAttribute(serializerCodeType, schemaObjectClassInfo, parentClass);

            return serializerCodeType;
        }

        /// <summary>
        /// Classes are partial and marked Serializable. They are also abstract when the schema type
        /// is.
        /// </summary>
        private CodeTypeDeclaration BuildClassDeclaration(SchemaObjectClassInfo clazz)
        {
            var cd = new CodeTypeDeclaration();
            cd.Name = clazz.NameInfo.Name;
            cd.IsClass = true;
            cd.IsPartial = true;
            cd.CustomAttributes.Add(new CodeAttributeDeclaration(typeof(SerializableAttribute).FullName));
            if (clazz.IsAbstract) cd.TypeAttributes = System.Reflection.TypeAttributes.Public | System.Reflection.TypeAttributes.Abstract | System.Reflection.TypeAttributes.Serializable;
            else cd.TypeAttributes = System.Reflection.TypeAttributes.Public | System.Reflection.TypeAttributes.Serializable;
            if (clazz.Extension != null)
            {
                string basetypeName = clazz.Extension.NameInfo.GlobalName;
                cd.BaseTypes.Add(basetypeName);
            }
            // Header classes also implement IHeader. BuildClassContent adds the two methods that
            // go with it.
            if (clazz.NameInfo is HeaderClassNameInfo) cd.BaseTypes.Add(typeof(IHeader));

            return cd;
        }

        private void AddSerializerAttribute(CodeTypeDeclaration clsDecl, SchemaObjectClassInfo clazz, CodeTypeDeclaration parentClass)
        {
            // Nested serializers name their XML type by the declaration path and the outermost
            // container's namespace. All other cases use the class's own qualified name and
            // namespace.
            if (GeneratesTargetSerializer && parentClass != null)
            {
                var parentNs = GetParentNs(clazz);
                var targetClass = clazz.DeclarationPath;
                clsDecl.CustomAttributes.Add(new SerializerAttributeBuilder().GetXmlTypeAttribute(targetClass, parentNs, clazz));
            }
            else clsDecl.CustomAttributes.Add(new SerializerAttributeBuilder().GetXmlTypeAttribute(clazz.NameInfo.QualifiedName.Name, clazz.NameInfo.QualifiedName.Namespace, clazz));
        }

        /// <summary>
        /// Walks up the NestContainer chain, overwriting ns at each level. The result is the
        /// namespace of the outermost container, or empty when cls has no container.
        /// </summary>
        private string GetParentNs(SchemaObjectClassInfo cls)
        {
            if (cls == null) return string.Empty;
            var ns = string.Empty;
            var schemaObjectClassInfo = cls.NestContainer;
            do
            {
                if (schemaObjectClassInfo != null)
                {
                    ns = schemaObjectClassInfo.NameInfo.QualifiedName.Namespace;
                    schemaObjectClassInfo = schemaObjectClassInfo.NestContainer;
                }

            } while (schemaObjectClassInfo != null);
            return ns;
        }

        private void BuildClassContent(SchemaObjectClassInfo clazz, CodeTypeDeclaration classDeclaration, CodeTypeDeclaration serializerDeclaration)
        {
            var writeAttributeStatements = new List<CodeStatement>();
            var writeStatements = new List<CodeStatement>();
            var readAttributeStatements = new List<CodeStatement>();
            var readStatements = new List<CodeStatement>();
            var propNames = new List<string>();
            // Every property gets a private field and a public property. Serializer statements are
            // collected only when a serializer declaration exists.
            foreach (var prop in clazz.Properties)
            {
                // Only element names go to propNames, in property order.
                if (prop is ElementInfo) propNames.Add(prop.QualifiedName.Name);
                classDeclaration.Members.Add(new PropertyBuilder().GetPrivateField(prop));
                classDeclaration.Members.Add(new PropertyBuilder().GetProperty(prop));
                if (serializerDeclaration != null)
                {
                    CodeStatementsBase codeStatement = null;

                    // Arrays are checked first, so an array of a built-in type uses
                    // ArrayCodeStatements. After that, built-in types come before user-defined
                    // ones.
                    if (prop.IsArray) codeStatement = new ArrayCodeStatements(prop);
                    else if (prop.TypeInfo.IsBuiltIn()) codeStatement = new BuiltinTypeCodeStatements(prop);
                    else if (!prop.TypeInfo.IsBuiltIn() && prop.TypeInfo.IsUserDefined) codeStatement = new UserDefinedTypeCodeStatements(prop);
                    else if (!prop.TypeInfo.IsUserDefined) codeStatement = new ComplexTypeCodeStatements(prop);

                    if (codeStatement != null)
                    {
                        // Simple content maps to element text, attributes to the attribute
                        // methods, and elements to the element methods. Elements are read
                        // according to the class's particle type. Any other property kind throws
                        // NotImplementedException.
                        if (prop is SimpleContentInfo)
                        {
                            writeStatements.Add(codeStatement.GetWriteTextStatement());
                            readStatements.Add(codeStatement.GetReadTextStatement());
                        }
                        else if (prop is AttributeInfo)
                        {
                            writeAttributeStatements.AddRange(codeStatement.GetWriteXmlAttributesStatements());
                            readAttributeStatements.AddRange(codeStatement.GetReadXmlAttributesStatements());
                        }
                        else if (prop is ElementInfo)
                        {
                            writeStatements.AddRange(codeStatement.GetWriteStatements(false));
                            readStatements.AddRange(codeStatement.GetReadStatements(clazz.ParticleType));
                        }
                        else throw new NotImplementedException();
                    }
                }
            }

            var entityConstructorCreator = new EntityConstructorBuilder();
            var countOfProperties = entityConstructorCreator.CountOfProperties(clazz);
            var countOfRequiredTypes = entityConstructorCreator.CountOfRequiredTypes(clazz);

            // The parameterless constructor is always emitted.
            classDeclaration.Members.Add(entityConstructorCreator.BuildEmptyConstructor());

            // A constructor whose parameter list would be empty is skipped, so it cannot clash
            // with the parameterless one.
            if (clazz.Properties.Count > 0)
            {
                var constructor = entityConstructorCreator.BuildConstructor(clazz, false);
                if (constructor.Parameters.Count > 0) classDeclaration.Members.Add(constructor);
            }
            // The required-only constructor is added only when some, but not all, properties are
            // required. For example, with 3 properties and 1 required, both constructors can be
            // added. With 3 of 3 required, only the first form is emitted.
            if (countOfRequiredTypes > 0 && countOfRequiredTypes != countOfProperties)
            {
                var constructor = entityConstructorCreator.BuildConstructor(clazz, true);
                if (constructor.Parameters.Count > 0) classDeclaration.Members.Add(constructor);
            }

            //Copy constructor
            var copyConstructor = entityConstructorCreator.BuildCopyConstructor(clazz);
            classDeclaration.Members.Add(copyConstructor);
            classDeclaration.Members.AddRange(entityConstructorCreator.BuildCopyConstructorOfExtensions(clazz).ToArray());

            // The serializer always gets all four methods (write attributes, write, read
            // attributes, read), even when their statement lists are empty.
            if (serializerDeclaration != null)
            {
                serializerDeclaration.Members.Add(CodeStatementsBase.GetWriteXmlAttributesMethodBody(writeAttributeStatements));
                serializerDeclaration.Members.Add(CodeStatementsBase.GetXmlWriteMethodBody(writeStatements));
                serializerDeclaration.Members.Add(CodeStatementsBase.GetReadXmlAttributesBody(readAttributeStatements));
                // The read method also receives propNames, the element names in the order of
                // clazz.Properties.
                serializerDeclaration.Members.Add(CodeStatementsBase.GetXmlReadMethodBody(readStatements, clazz.ParticleType, propNames));
            }
            //header specific metods
            if (clazz.NameInfo is HeaderClassNameInfo)
            {
                // Header classes get GetServiceName and GetUserId.
                classDeclaration.Members.Add(GetHeaderServiceNameMethod());
                classDeclaration.Members.Add(GetHeaderUserIdMethod(clazz));
            }
        }

        private CodeMemberMethod GetHeaderServiceNameMethod()
        {
            // The method name is taken from a delegate rather than a literal, so renaming
            // ServiceNameProvider.GetName changes the generated call as well. The generated code
            // passes the header's Service member.
            Func<Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType, string> serviceNameProviderMethod = ServiceNameProvider.GetName;
            var method = new CodeMemberMethod { Name = "GetServiceName", Attributes = MemberAttributes.Public };
            method.Statements.Add(new CodeMethodReturnStatement(new CodeSnippetExpression(string.Format("{0}.{1}(Service)", typeof(ServiceNameProvider).FullName, serviceNameProviderMethod.Method.Name))));
            method.ReturnType = new CodeTypeReference(typeof(string));
            return method;
        }

        private CodeMemberMethod GetHeaderUserIdMethod(SchemaObjectClassInfo schemaObjectClassInfo)
        {
            var method = new CodeMemberMethod{ Name = "GetUserId", Attributes = MemberAttributes.Public };
            // If the class has a property named UserId, the generated method returns it, falling
            // back to "unavailable" when it is null or empty. Otherwise it returns "unavailable"
            // directly.
            var userIdPropertySet = schemaObjectClassInfo.Properties.Any(x => x.Name == "UserId");
            method.Statements.Add(new CodeMethodReturnStatement(new CodeSnippetExpression(userIdPropertySet ? "!string.IsNullOrEmpty(UserId)?UserId:\"unavailable\"" : "\"unavailable\"")));
            method.ReturnType = new CodeTypeReference(typeof (string));
            return method;
        }

        /// <summary>
        /// The nested class becomes a member of the parent class, and its serializer becomes a
        /// member of the parent serializer. parentSerializerDeclaration must be non-null. Passing
        /// it as parentClass sends AddSerializerAttribute down its nested branch when serializers
        /// are generated.
        /// </summary>
        public CodeTypeDeclaration BuildAnonymousNestedClass(SchemaObjectClassInfo clazz, CodeTypeDeclaration declaration, CodeTypeDeclaration parentSerializerDeclaration)
        {
            var cd = BuildClassDeclaration(clazz);
            var sd = BuildSerializerDeclaration(clazz, declaration.Name, parentSerializerDeclaration);

            cd.IsClass = true;
            declaration.Members.Add(cd);
            parentSerializerDeclaration.Members.Add(sd);
            BuildClassContent(clazz, cd, sd);
            // Deeper anonymous types nest in turn. Globally unique anonymous types are not handled
            // on this path.
            foreach (var info in clazz.GetAnonymousClasses())
            {
                BuildAnonymousNestedClass(info, cd, sd);
            }
            foreach (var info in clazz.GetSimpleTypeAnonymousClasses())
            {
                new SimpleTypeClassWriter().BuildAnonymousNestedClass(info, cd);
            }

            return cd;
        }
    }
}
