/*
 * Builds the CodeDom constructors of generated entity classes, whose base classes are reached
 * through the ClassInfo.Extension chain. Properties the class declares are stored into its private
 * fields, named by PropertyBuilder, while ancestor properties are handed up as base constructor
 * arguments, nearest ancestor first. The copy and value constructors repeat the same walk, from
 * Extension to Extension until null, so their parameter and argument orders line up. A nullable
 * occurrence is what marks a property as optional.
 */
namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    using System.CodeDom;
    using System.Collections.Generic;
    using global::Xtee.CodeDom.MetaInfo;

    using global::Xtee.Core.Utils;

    internal class EntityConstructorBuilder
    {
        public CodeConstructor BuildEmptyConstructor()
        {
            return new CodeConstructor { Attributes = MemberAttributes.Public };
        }

        /// <summary>
        /// Counts nullable properties on the class and on its direct Extension only; ancestors
        /// further up the chain are not counted. A class with one nullable property whose base has
        /// two returns 3.
        /// </summary>
        public int CountOfNillableTypes(ClassInfo clazz)
        {
            int result = 0;

            foreach (ClassPropertyInfo i in clazz.Properties)
            {

                if (i.TypeInfo.Occurence.IsNullable)
                    result++;

            }
            
            if (clazz.Extension != null)

                foreach (ClassPropertyInfo i in clazz.Extension.Properties)
                {
                    if (i.TypeInfo.Occurence.IsNullable)
                        result++;
                }


            return result;
        }

        /// <summary>
        /// Yields one public copy constructor per ancestor, each taking that ancestor's
        /// "I"-prefixed interface and passing it unchanged to the base constructor. If the class
        /// extends B and B extends C, the list holds constructors taking IB and IC; a class with no
        /// Extension gets an empty list.
        /// </summary>
        public List<CodeConstructor> BuildCopyConstructorOfExtensions(ClassInfo clazz)
        {
            List<CodeConstructor> result=new List<CodeConstructor>();

            ClassInfo extension = clazz.Extension;

            if (extension != null)
            {

                do
                {
                    CodeConstructor codeConstructor = new CodeConstructor();
                    codeConstructor.Attributes = MemberAttributes.Public;
                    codeConstructor.Comments.Add(new CodeCommentStatement("<summary>", true));
                    codeConstructor.Comments.Add(new CodeCommentStatement("Copy Constructor", true));
                    codeConstructor.Comments.Add(new CodeCommentStatement("</summary>", true));

                

                    string baseParamName = extension.NameInfo.Name.LowerFirstCharacter();

                    // The "@" prefix makes the name a verbatim identifier, so a name that is a C#
                    // keyword still compiles.
                    CodeParameterDeclarationExpression paramExpression =
                        new CodeParameterDeclarationExpression("I" + extension.NameInfo.Name,
                                                               "@" + baseParamName);
                    codeConstructor.Parameters.Add(paramExpression);

                    codeConstructor.BaseConstructorArgs.Add(new CodeSnippetExpression("@" + baseParamName));
                    result.Add(codeConstructor);

                    extension = extension.Extension;
                } while (extension != null);

            }


            return result;

        }



        public CodeConstructor BuildCopyConstructor(ClassInfo clazz)
        {
            PropertyBuilder propBuilder = new PropertyBuilder();
            CodeConstructor codeConstructor = new CodeConstructor();
            codeConstructor.Attributes = MemberAttributes.Family;
            codeConstructor.Comments.Add(new CodeCommentStatement("<summary>", true));
            codeConstructor.Comments.Add(new CodeCommentStatement("Copy Constructor", true));
            codeConstructor.Comments.Add(new CodeCommentStatement("</summary>", true));
            


            string paramName = clazz.NameInfo.Name.LowerFirstCharacter();

            CodeParameterDeclarationExpression paramExpression =
                new CodeParameterDeclarationExpression("I" + clazz.NameInfo.Name ,
                                                       "@" + paramName);
            codeConstructor.Parameters.Add(paramExpression);

            // Own properties are read through the interface parameter and assigned to the private
            // fields directly, not through the properties.
            foreach (ClassPropertyInfo i in clazz.Properties)
            {
                CodeAssignStatement st = new CodeAssignStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),
                                                     propBuilder.GetPrivateFieldName(i)),
                    new CodePropertyReferenceExpression(new CodeSnippetExpression("@" + paramName), i.PropertyName));

                codeConstructor.Statements.Add(st);                        
                    
            }

            ClassInfo extension = clazz.Extension;

            if (extension != null)
            {

                do
                {
                    // Every ancestor property is read from the same parameter and passed as a base
                    // argument, nearest ancestor first. This is the same order in which
                    // BuildConstructor with excludeNonRequired false lists parameters for a class
                    // whose Extension is that nearest ancestor.
                    foreach (ClassPropertyInfo i in extension.Properties)
                    {
                        codeConstructor.BaseConstructorArgs.Add(new CodePropertyReferenceExpression(new CodeSnippetExpression("@" + paramName ), i.PropertyName));
                    }

                    extension = extension.Extension;
                } while (extension != null);

            }


            return codeConstructor;

        }

        /// <summary>
        /// With excludeNonRequired false every property becomes a parameter; with true, nullable
        /// ones are dropped, both for this class and for its ancestors. Own properties come first,
        /// then each ancestor's in chain order. For own X (required) and Y (nullable) and a base
        /// with Z (required), the full form takes X, Y, Z and the required form takes X, Z.
        /// </summary>
        public CodeConstructor BuildConstructor(ClassInfo clazz, bool excludeNonRequired)
        {
            PropertyBuilder propBuilder = new PropertyBuilder();

            CodeConstructor result=new CodeConstructor();
            result.Attributes = MemberAttributes.Public;
            if (!excludeNonRequired)
            {
                result.Comments.Add(new CodeCommentStatement("<summary>", true));
                result.Comments.Add(new CodeCommentStatement("All parameters", true));
                result.Comments.Add(new CodeCommentStatement("</summary>", true));
            }
            else
            {
                result.Comments.Add(new CodeCommentStatement("<summary>", true));
                result.Comments.Add(new CodeCommentStatement("Required parameters", true));
                result.Comments.Add(new CodeCommentStatement("</summary>", true));
            }

            foreach (ClassPropertyInfo i in clazz.Properties)
            {

                if (excludeNonRequired && i.TypeInfo.Occurence.IsNullable)
                    continue;

                string type = propBuilder.GetPropertyTypeName(i, true);
                string paramName = i.PropertyName.LowerFirstCharacter();
                CodeParameterDeclarationExpression paramExpression =
                    new CodeParameterDeclarationExpression(type, "@" + paramName);
                result.Parameters.Add(paramExpression);


                CodeAssignStatement st = new CodeAssignStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),
                                                     propBuilder.GetPrivateFieldName(i)),
                    new CodeSnippetExpression("@" + paramName));

                result.Statements.Add(st);
            }

            ClassInfo extension = clazz.Extension;
            if (extension != null)
            {

                do
                {
                    foreach (ClassPropertyInfo i in extension.Properties)
                    {

                        if (excludeNonRequired && i.TypeInfo.Occurence.IsNullable)
                            continue;

                        string baseType = propBuilder.GetPropertyTypeName(i, true);

                        string baseParamName = i.PropertyName.LowerFirstCharacter();

                        CodeParameterDeclarationExpression paramExpression =
                            new CodeParameterDeclarationExpression(baseType,
                                                                   "@" + baseParamName);
                        result.Parameters.Add(paramExpression);


                        // Ancestor values are not stored here; they go to the base constructor in
                        // the same order they were added as parameters.
                        result.BaseConstructorArgs.Add(new CodeSnippetExpression("@" + baseParamName));
                    }

                    extension = extension.Extension;
                } while (extension != null);

            }


            return result;
        }
    }
}
