/*
 * Builds CodeDOM constructors for generated entity classes whose schema type may extend a chain of
 * base types reached through Extension. Properties declared on the class itself are assigned to
 * its private fields in the constructor body. Properties of each extension level are passed to the
 * base constructor as arguments, walked from the nearest base outward. The counting methods walk
 * the same chain to total either all properties or only the required ones. Field and type names
 * come from PropertyBuilder, and each parameter name is the lower-first-character name prefixed
 * with "@", so C# keywords stay usable as identifiers.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
    internal class EntityConstructorBuilder
    {
        public CodeConstructor BuildEmptyConstructor()
        {
            return new CodeConstructor { Attributes = System.CodeDom.MemberAttributes.Public };
        }
        /// <summary>
        /// Sums the property counts of the class and of every type in its Extension chain. For
        /// example, a class with 2 properties extending one with 3, which extends one with 1, gives
        /// 6. The null check inside the do-while means a class with no Extension just returns its
        /// own count.
        /// </summary>
        public int CountOfProperties(SchemaObjectClassInfo clazz)
        {
            var cnt = clazz.Properties.Count;
            var localextension = clazz.Extension;
            do
            {
                if (localextension != null)
                {
                    cnt += localextension.Properties.Count;
                    localextension = localextension.Extension;
                }
            } while (localextension != null);

            return cnt;
        }
        /// <summary>
        /// Walks the chain the same way as CountOfProperties but counts only properties whose
        /// IsRequired is set.
        /// </summary>
        public int CountOfRequiredTypes(SchemaObjectClassInfo clazz)
        {
            var cnt = clazz.Properties.Count(info => info.IsRequired);
            var localextension = clazz.Extension;
            do
            {
                if (localextension != null)
                {
                    cnt += localextension.Properties.Count(info => info.IsRequired);
                    localextension = localextension.Extension;
                }
            } while (localextension != null);

            return cnt;
        }
        /// <summary>
        /// Produces one public constructor per ancestor in the Extension chain, nearest first. Each
        /// takes an instance of that ancestor type, named by its global name, and hands it
        /// unchanged to the base constructor. Returns an empty list when the class has no
        /// Extension.
        /// </summary>
        public List<CodeConstructor> BuildCopyConstructorOfExtensions(SchemaObjectClassInfo clazz)
        {
            var constructors = new List<CodeConstructor>();
            var extension = clazz.Extension;
            if (extension != null)
            {
                do
                {
                    var cons = new CodeConstructor { Attributes = System.CodeDom.MemberAttributes.Public };
                    cons.Comments.Add(new CodeCommentStatement("<summary>", true));
                    cons.Comments.Add(new CodeCommentStatement("Copy Constructor", true));
                    cons.Comments.Add(new CodeCommentStatement("</summary>", true));
                    var localVariableName = StringUtils.LowerFirstCharacter(extension.NameInfo.Name);
                    var p = new CodeParameterDeclarationExpression(extension.NameInfo.GlobalName, "@" + localVariableName);
                    cons.Parameters.Add(p);
                    cons.BaseConstructorArgs.Add(new CodeSnippetExpression("@" + localVariableName));
                    constructors.Add(cons);
                    extension = extension.Extension;
                } while (extension != null);
            }
            return constructors;
        }

        /// <summary>
        /// Builds a protected (Family) copy constructor taking an instance of the class itself. The
        /// class's own properties are copied into its private fields. Each inherited property is
        /// read from the source and passed to the base constructor, nearest base first. This gives
        /// the same argument order as the parameters of the base type's all-parameters constructor
        /// from BuildConstructor.
        /// </summary>
        public CodeConstructor BuildCopyConstructor(SchemaObjectClassInfo clazz)
        {
            var builder = new PropertyBuilder();
            var constructor = new CodeConstructor { Attributes = System.CodeDom.MemberAttributes.Family };
            constructor.Comments.Add(new CodeCommentStatement("<summary>", true));
            constructor.Comments.Add(new CodeCommentStatement("Copy Constructor", true));
            constructor.Comments.Add(new CodeCommentStatement("</summary>", true));
            var localVariableName = StringUtils.LowerFirstCharacter(clazz.NameInfo.Name);
            var p = new CodeParameterDeclarationExpression(clazz.NameInfo.Name, "@" + localVariableName);
            constructor.Parameters.Add(p);

            foreach (var info in clazz.Properties)
            {
                // Reads the public property named info.Name from the source and writes the private
                // field named by PropertyBuilder, so the copy sets the field directly rather than
                // going through the property.
                var assign = new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),
                                                                                      builder.GetPrivateFieldName(info)),
                new CodePropertyReferenceExpression(new CodeSnippetExpression("@" + localVariableName), info.Name));
                constructor.Statements.Add(assign);
            }
            var extension = clazz.Extension;
            if (extension != null)
            {
                do
                {
                    foreach (var info in extension.Properties)
                    {
                        constructor.BaseConstructorArgs.Add(new CodePropertyReferenceExpression(new CodeSnippetExpression("@" + localVariableName),
                            info.Name));
                    }
                    extension = extension.Extension;
                } while (extension != null);
            }
            return constructor;
        }
        /// <summary>
        /// Builds a public constructor with one parameter per property, own properties first and
        /// then each extension level's. Own parameters are assigned to private fields, while
        /// inherited ones are forwarded positionally to the base constructor. Example: class A has
        /// required x and optional y and extends B, which has required z. All parameters gives (x,
        /// y, z) with base(z); required only gives (x, z) with base(z).
        /// </summary>
        public CodeConstructor BuildConstructor(SchemaObjectClassInfo clazz, bool excludeNonRequired)
        {
            var builder = new PropertyBuilder();
            var constructor = new CodeConstructor { Attributes = System.CodeDom.MemberAttributes.Public };

            if (excludeNonRequired)
            {
                constructor.Comments.Add(new CodeCommentStatement("<summary>", true));
                constructor.Comments.Add(new CodeCommentStatement("Required parameters", true));
                constructor.Comments.Add(new CodeCommentStatement("</summary>", true));
            }
            else
            {
                constructor.Comments.Add(new CodeCommentStatement("<summary>", true));
                constructor.Comments.Add(new CodeCommentStatement("All parameters", true));
                constructor.Comments.Add(new CodeCommentStatement("</summary>", true));
            }



            foreach (var info in clazz.Properties)
            {
                if (excludeNonRequired && !info.IsRequired) continue;
                var typeName = builder.GetPropertyTypeName(info, true);
                var localVariableName = StringUtils.LowerFirstCharacter(info.Name);
                var p = new CodeParameterDeclarationExpression(typeName, "@" + localVariableName);
                constructor.Parameters.Add(p);
                var assign = new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),
                                                                                      builder.GetPrivateFieldName(info)),
                new CodeSnippetExpression("@" + localVariableName));
                constructor.Statements.Add(assign);
            }
            var extension = clazz.Extension;
            if (extension != null)
            {
                do
                {
                    foreach (var info in extension.Properties)
                    {
                        // Applies the same filter as for own properties, so the forwarded
                        // arguments line up with a base constructor built with the same
                        // excludeNonRequired setting.
                        if (excludeNonRequired && !info.IsRequired) continue;
                        var typeName = builder.GetPropertyTypeName(info, true);
                        var localVariableName = StringUtils.LowerFirstCharacter(info.Name);
                        var p = new CodeParameterDeclarationExpression(typeName, "@" + localVariableName);
                        constructor.Parameters.Add(p);
                        // Forwards the local parameter itself, unlike the copy constructor, which
                        // reads a property from the source instance.
                        constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("@" + localVariableName));
                    }
                    extension = extension.Extension;
                } while (extension != null);
            }
            return constructor;
        }
    }
}
