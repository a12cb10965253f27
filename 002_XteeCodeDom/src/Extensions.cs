/*
 * Renders CodeDOM statements, methods and expressions as C# source text. Each single-object
 * overload creates a new CSharpCodeProvider and writes the object with default generator options
 * through a StringWriter into a StringBuilder, then returns the text. Each collection overload
 * calls the matching single-object overload for every item and joins the results.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.CSharp;

namespace Xtee.CodeDom
{
    public static class Extensions
    {
        /// <summary>
        /// Every item, including the last, is followed by "\r\n", and an empty collection gives an
        /// empty string. Two statements give text1 + CRLF + text2 + CRLF.
        /// </summary>
        public static string ConvertToString(this ICollection<CodeStatement> statements)
        {
            var result = string.Empty;
            foreach (var statement in statements) result += statement.ConvertToString() + "\r\n";
            return result;
        }

        public static string ConvertToString(this CodeStatement statement)
        {
            var provider = new CSharpCodeProvider();
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
            {
                provider.GenerateCodeFromStatement(statement, writer, new CodeGeneratorOptions());
                // The writer is flushed before it is disposed, so all generated text is in the
                // builder that is read below.
                writer.Flush();
            }
            return builder.ToString();
        }
        public static string ConvertToString(this ICollection<CodeMemberMethod> methods)
        {
            var result = string.Empty;
            foreach (var method in methods) result += method.ConvertToString() + "\r\n";
            return result;
        }

        public static string ConvertToString(this CodeMemberMethod method)
        {
            var provider = new CSharpCodeProvider();
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
            {
                // GenerateCodeFromMember renders the method as a single class member, not as a
                // whole type declaration.
                provider.GenerateCodeFromMember(method, writer, new CodeGeneratorOptions());
                writer.Flush();
            }
            return builder.ToString();
        }

        public static string ConvertToString(this ICollection<CodeExpression> expressions)
        {
            var result = string.Empty;
            foreach (var expression in expressions) result += expression.ConvertToString() + "\r\n";
            return result;
        }

        public static string ConvertToString(this CodeExpression expression)
        {
            var provider = new CSharpCodeProvider();
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
            {
                provider.GenerateCodeFromExpression(expression, writer, new CodeGeneratorOptions());
                writer.Flush();
            }
            return builder.ToString();
        }
    }
}
