/*
 * Generates the static Parse and TryParse members of a simple-type wrapper class. Parse builds the
 * wrapper from a string by trying one or more TryParse calls in turn and returning the first
 * success. If none succeeds, control falls through to a thrown FormatException. TryParse is
 * emitted separately for a given result type and reports failure by catching any exception thrown
 * by that type's string constructor.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
    public class StaticParseMethodBuilder
    {
        public CodeMemberMethod GetSimpleTypeParseMethod(SimpleTypeClassInfo wrapper, SimpleTypeClassWriter classwriter)
        {
            var codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Name = "Parse";
            codeMemberMethod.Attributes = System.CodeDom.MemberAttributes.Static | System.CodeDom.MemberAttributes.Public;
            var p = new CodeParameterDeclarationExpression(typeof(string), "value");
            codeMemberMethod.Parameters.Add(p);

            codeMemberMethod.ReturnType = new CodeTypeReference(wrapper.NameInfo.GlobalName);
            // A list type parses by its own TryParse and wraps the result's item list; other types
            // try each non-string constructor parameter type's TryParse in constructor order.
            if (wrapper.Datatype.ToString() == "System.Xml.Schema.Datatype_List")
            {
                var globalName = wrapper.NameInfo.GlobalName;
                // The local's name is the last segment of the global name with a "_" prefix, as
                // computed by GetNiceLocalVariableName.
                var resultVariableName = GetNiceLocalVariableName(globalName);
                codeMemberMethod.Statements.Add(new CodeAssignStatement(
                    new CodeSnippetExpression(globalName + " " + resultVariableName),
                    new CodeSnippetExpression("null")));

                var ifStatement = new CodeConditionStatement(
                    new CodeSnippetExpression(globalName + ".TryParse(value,out " + resultVariableName + ")"),
                    new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name,
                                                                                 new CodeSnippetExpression(
                                                                                     resultVariableName + ".Value"))));
                codeMemberMethod.Statements.Add(ifStatement);
            }
            else
            {
                var constructors = new List<CodeConstructor>();
                // GetConstructors fills the passed list, and the loop then emits one attempt per
                // constructor in the order the list holds them.
                classwriter.GetConstructors(wrapper,wrapper, constructors);
                foreach (var constructor in constructors)
                {
                    // Parameterless constructors and those whose first parameter is a string are
                    // skipped, since System.String has no TryParse and the input is already a
                    // string.
                    if (constructor.Parameters.Count > 0)
                    {
                        var parameterType =
                            constructor.Parameters[0].Type.BaseType;
                        if (parameterType == typeof(string).FullName)
                        {
                            continue;
                        }
                        // For a first parameter type "System.Int32" the local becomes "_Int32".
                        var resultVariableName = GetNiceLocalVariableName(parameterType);
                        codeMemberMethod.Statements.Add(new CodeAssignStatement(
                            new CodeSnippetExpression(parameterType + " " + resultVariableName),
                            new CodeSnippetExpression("null")));

                        var ifStatement = new CodeConditionStatement(
                            new CodeSnippetExpression(parameterType + ".TryParse(value,out " + resultVariableName + ")"),
                            new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name,
                                                                                         new CodeSnippetExpression(
                                                                                             resultVariableName))));
                        codeMemberMethod.Statements.Add(ifStatement);
                    }
                }
            }
            // Reached only when no attempt returned. For input "abc" the message reads Cannot
            // parse to type [GlobalName] from string value : [abc], with value concatenated at run
            // time. FormatException is written unqualified.
            var throwException = @" throw new FormatException(""Cannot parse to type [" + wrapper.NameInfo.GlobalName + "] from string value : [\" + value + \"]\");";
            codeMemberMethod.Statements.Add(new CodeExpressionStatement(new CodeSnippetExpression(throwException)));

            return codeMemberMethod;
        }
        /// <summary>
        /// Keeps the text after the last dot and prefixes "_": "global::Ns.MyType" gives "_MyType",
        /// and a name with no dot just gains the prefix.
        /// </summary>
        string GetNiceLocalVariableName(string type)
        {
            var lastIndexOf = type.LastIndexOf(".");
            if (lastIndexOf > -1)
            {
                type = type.Substring(lastIndexOf + 1);
            }
            return "_" + type;
        }

        /// <summary>
        /// The generated body tries result = new resultType(value) and returns true. Any Exception
        /// sets result to null and returns false, so a constructor that throws on bad input is what
        /// signals failure.
        /// </summary>
        public CodeMemberMethod GetTryParseMethod(string resultType)
        {
            var codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Name = "TryParse";
            codeMemberMethod.Attributes = System.CodeDom.MemberAttributes.Static | System.CodeDom.MemberAttributes.Public;
            codeMemberMethod.ReturnType = new CodeTypeReference(typeof(bool));
            codeMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), "value"));
            var resultParameter = new CodeParameterDeclarationExpression(resultType, "result");
            resultParameter.Direction = FieldDirection.Out;
            codeMemberMethod.Parameters.Add(resultParameter);

            var trycatch = new CodeTryCatchFinallyStatement(
                new CodeStatement[]{
                                    new CodeAssignStatement(new CodeSnippetExpression("result"),
                                        new CodeObjectCreateExpression(resultType,
                                            new CodeSnippetExpression("value"))),
                                    new CodeMethodReturnStatement(
                                        new CodeSnippetExpression("true"))
                }, new[]
                     {
                         new CodeCatchClause(null, new CodeTypeReference(typeof(Exception)),
                                    new CodeAssignStatement(new CodeSnippetExpression("result"), new CodeSnippetExpression("null")),
                         new CodeMethodReturnStatement(
                                        new CodeSnippetExpression("false")))
                     }, new CodeStatement[]{}
                );
            codeMemberMethod.Statements.Add(trycatch);

            return codeMemberMethod;
        }

    }
}
