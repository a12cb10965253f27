/*
 * An exception whose message is the text of compiler diagnostics. ConvertToString builds that text
 * from a compiler error collection.
 */
using System;
using System.CodeDom.Compiler;
using System.Text;

namespace Xtee.CodeDom
{
    public class CodeBuilderCompileException : Exception
    {
        public static string ConvertToString(CompilerErrorCollection errors)
        {
            StringBuilder builder = new StringBuilder();

            foreach (CompilerError error in errors)
            {
                // Each diagnostic becomes one line in the order column, error number, text, file
                // name, line, and ends with a period and CRLF.
                builder.Append(string.Format("{0}, {1} ,{2},{3}, {4}. \r\n",
                        error.Column,
                        error.ErrorNumber,
                        error.ErrorText,
                        error.FileName,
                        error.Line)
                        );
            }
            return builder.ToString();
        }

        public CodeBuilderCompileException(String error) : base(error)
        { }
    }
}
