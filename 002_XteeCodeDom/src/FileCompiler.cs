/*
 * Writes CodeDom content out as C# source text into an existing file rather than compiling it. The
 * compile unit is a snippet unit whose text is the using header. Compile emits that header, then
 * the unit's first namespace, which callers must add before calling Compile.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using Microsoft.CSharp;
using log4net;

namespace Xtee.CodeDom
{
    public class FileCompiler : ICodeBuilder
    {
        private string outputFile;
        public string OutputFile
        {
            get { return outputFile; }
            set { outputFile = value; }
        }
        /// <summary>
        /// The default header is a single using System; line, replaced entirely when usings are
        /// supplied.
        /// </summary>
        private CodeSnippetCompileUnit cscu = new CodeSnippetCompileUnit("using System;");

        private ICodeGenerator codeGenerator;
        private StreamWriter sw;
        private Stream code;

        public FileCompiler(string outputFile, string[] usings)
        {
             if (string.IsNullOrEmpty(outputFile))
                throw new ArgumentNullException("outputFile");
            this.outputFile = outputFile;

            var sb = new StringBuilder();

            if ( usings != null)
            {
                 for (int i = 0; i < usings.Length; i++)
                 {
                     // The entries are joined with no separator, so each string must carry its own
                     // semicolon and line break.
                     sb.Append(usings[i]);
                 }
                cscu = new CodeSnippetCompileUnit(sb.ToString());     
            }
        }

        public FileCompiler(string outputFile)
            : this(outputFile, null)        {}

        public CodeCompileUnit CompileUnit
        {
            get { return cscu; }
        }

        public FileInfo Compile()
        {
            // The file is never created here. It must already exist, because it is opened with
            // Truncate below.
            if (!File.Exists(OutputFile))
                throw new FileNotFoundException(OutputFile);

            // Truncate empties the existing content before the new source is written.
            code = File.Open(outputFile, FileMode.Truncate);
            sw = new StreamWriter(code, Encoding.UTF8);
            try
            {
                var provider = new CSharpCodeProvider();
                codeGenerator = provider.CreateGenerator(sw);
                var options = new CodeGeneratorOptions();

                logger.Debug("Generating code to file : " + OutputFile);
                // For a snippet compile unit the C# generator writes only the snippet text, so the
                // namespace is generated separately next.
                codeGenerator.GenerateCodeFromCompileUnit(CompileUnit, sw, options);
                // Only the first namespace is written. Any others are ignored, and an empty
                // Namespaces collection makes this index throw.
                codeGenerator.GenerateCodeFromNamespace(CompileUnit.Namespaces[0],
                                                        sw, options);
            }
            finally
            {
                // Closed also when generation throws, so the file is not left open.
                sw.Close();
                code.Close();
            }
            logger.Debug("Code generation successful: ");

            return new FileInfo(outputFile);
        }

        static private readonly ILog logger = log4net.LogManager.GetLogger(typeof (FileCompiler));
    }
}
