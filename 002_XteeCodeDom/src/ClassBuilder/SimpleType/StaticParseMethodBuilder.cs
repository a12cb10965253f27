/*
 * Builds the static Parse and TryParse methods of generated simple-type classes as CodeDOM
 * members. Parse emits a sequence of TryParse attempts: on the class's own global name for list
 * datatypes, otherwise on the parameter type of each constructor that takes a non-string argument.
 * It returns a new instance from the first attempt that succeeds and throws FormatException when
 * all fail. TryParse calls the string-taking constructor inside a try block, so any exception the
 * constructor raises becomes a false result. The constructor list comes from the class writer,
 * which must be able to produce the same constructors it generates for the class.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;

namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    public class StaticParseMethodBuilder
    {

        /// <summary>
        /// The generated code calls TryParse(string, out T) on each referenced type name, so every
        /// such type must provide that static method.
        /// </summary>
        public CodeMemberMethod GetSimpleTypeParseMethod(SimpleTypeClassInfo wrapper, SimpleTypeClassWriter classwriter) {
            CodeMemberMethod staticParseMethod = new CodeMemberMethod();
            staticParseMethod.Name = "Parse";
            staticParseMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
            CodeParameterDeclarationExpression parseValueParam = new CodeParameterDeclarationExpression(typeof(string), "value");
            staticParseMethod.Parameters.Add(parseValueParam);
            staticParseMethod.ReturnType = new CodeTypeReference(wrapper.NameInfo.GlobalName);

            // For list datatypes a single attempt parses via the class's global name and wraps the
            // result with a constructor referenced by the short name.
            if (wrapper.Datatype.ToString() == "System.Xml.Schema.Datatype_List")
            {
                string baseClassName = wrapper.NameInfo.GlobalName;
                // variable name
                string staticParseVariable = GetNiceLocalVariableName(baseClassName);
                // Emits `Type variable = null;` as a snippet assignment, giving the out variable a
                // declaration before the TryParse call.
                staticParseMethod.Statements.Add(new CodeAssignStatement(new CodeSnippetExpression(baseClassName + " " + staticParseVariable), new CodeSnippetExpression("null")));
                CodeConditionStatement condition = new CodeConditionStatement(
                        new CodeSnippetExpression(baseClassName + ".TryParse(value,out " + staticParseVariable + ")"),
                        new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name,  new CodeSnippetExpression(staticParseVariable)))
                    );
                staticParseMethod.Statements.Add(condition);
                
            }
            else
            {
                List<CodeConstructor> constructors = new List<CodeConstructor>();
                // Attempts are emitted in the order the class writer returns constructors, so the
                // first constructor type whose TryParse succeeds decides the result.
                classwriter.GetConstructors(wrapper,wrapper, constructors);
                foreach (var constructor in constructors)
                {

                    if (constructor.Parameters.Count > 0)
                    {
                        string baseClassName = constructor.Parameters[0].Type.BaseType;
                        // String-parameter constructors are skipped, as are parameterless ones, so
                        // Parse only tries typed conversions.
                        if (baseClassName=="System.String") {
                            continue;
                        }
                        // variable name
                        string staticParseVariable = GetNiceLocalVariableName(baseClassName);
                        staticParseMethod.Statements.Add(new CodeAssignStatement(new CodeSnippetExpression(baseClassName + " " + staticParseVariable), new CodeSnippetExpression("null")));
                        CodeConditionStatement condition = new CodeConditionStatement(
                            new CodeSnippetExpression(baseClassName + ".TryParse(value,out " + staticParseVariable + ")"),
                                new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name, new CodeSnippetExpression(staticParseVariable)))
                            );
                        staticParseMethod.Statements.Add(condition);
                    }
                }
            }
            // Reached only when every emitted attempt failed; if no attempt was emitted, Parse
            // always throws.
            string excepString = " throw new FormatException(\"Cannot parse to type [" + wrapper.NameInfo.GlobalName + "] from string value : [\" + value + \"]\");";
            staticParseMethod.Statements.Add(new CodeExpressionStatement(
                     new CodeSnippetExpression(excepString)
               )
             );
            return staticParseMethod;
        }

        /// <summary>
        /// Produces an underscore plus GetPascalCasing of the type name; for a dotted name only the
        /// tail starting at the last dot, dot included, is passed in.
        /// </summary>
        private string GetNiceLocalVariableName(string type)
        {
             string staticParseVariable = "_" +StringHelper.GetPascalCasing(type);
             if (type.LastIndexOf(".") > -1) staticParseVariable = "_" +StringHelper.GetPascalCasing(type.Substring(type.LastIndexOf("."), type.Length - type.LastIndexOf(".")));
             return staticParseVariable;
        }

        /// <summary>
        /// Builds a static bool TryParse(string value, out resultType result) for the given type
        /// name.
        /// </summary>
        public CodeMemberMethod GetTryParseMethod(string resultType) {
            CodeMemberMethod parseMethod = new CodeMemberMethod();
            parseMethod.Name = "TryParse";
            parseMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
            parseMethod.ReturnType = new CodeTypeReference(typeof(bool));
            CodeParameterDeclarationExpression parseValueParam = new CodeParameterDeclarationExpression(typeof(string), "value");
            CodeParameterDeclarationExpression parseOutResult = new CodeParameterDeclarationExpression(resultType, "result");
            parseOutResult.Direction = FieldDirection.Out;
            parseMethod.Parameters.Add(parseValueParam);
            parseMethod.Parameters.Add(parseOutResult);


            // Any exception from the constructor, including validation exceptions raised by facet
            // checks, makes TryParse set result to null and return false, so resultType must
            // accept null.
            CodeTryCatchFinallyStatement tcfs = new CodeTryCatchFinallyStatement(
                  new CodeStatement[] {
                            new CodeAssignStatement(
                                new CodeSnippetExpression("result"),
                                new CodeObjectCreateExpression(resultType,new CodeSnippetExpression("value")) ),
                            new CodeMethodReturnStatement(new CodeSnippetExpression("true")) },
                   new CodeCatchClause[] { 
                        new CodeCatchClause("ex" ,new CodeTypeReference(typeof(Exception)) ,
                            new CodeStatement[]{ 
                                new CodeAssignStatement(
                                    new CodeSnippetExpression("result"), 
                                    new CodeSnippetExpression("null" ) ),
                                 new CodeMethodReturnStatement(new CodeSnippetExpression("false" ) ) } )
                   });
            parseMethod.Statements.Add(tcfs);
            return parseMethod;
        }
    }
}
