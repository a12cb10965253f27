/*
 * Writes a compile unit out as C# source to a file whose location the class info's file resolver
 * picks from the root path and the form. The constructor resolves the output file and seeds the
 * unit with a using snippet. Build then makes sure the directory exists, creates the file, and
 * writes UTF-8 text through the C# generator: first the compile unit, then its first namespace.
 */
using Xtee.CodeDom.MetaInfo;
using log4net;
using Microsoft.CSharp;
using System.Threading.Tasks;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;

namespace Xtee.CodeDom
{
    public class FileBuilder : ICodeBuilder
    {
        private static ILog _logger = LogManager.GetLogger(typeof(FileBuilder));
            
        public FileInfo OutputFile { get; private set; }

        public CodeBuilderForm Form { get; private set; }

        public CodeCompileUnit CompileUnit
        {
            get { return cscu; }
        }
 
        private CodeSnippetCompileUnit cscu = new CodeSnippetCompileUnit("using System;");        

        protected FileBuilder(ClassInfo classInfo, String rootPath, CodeBuilderForm form, string[] usings)
        {         
            Form = form;
            OutputFile = classInfo.FileResolver.Resolve(classInfo, rootPath,Form);
            var builder = new StringBuilder();
            if (usings!=null)
            {
                foreach (string name in usings)
                {
                    builder.Append(name);
                }
                // Names are joined with no separator, so each entry must carry its own statement
                // text and line break. A null list keeps the default "using System;" snippet.
                cscu = new CodeSnippetCompileUnit(builder.ToString());
            }
        }

        public FileBuilder(ClassInfo classInfo, String rootPath, CodeBuilderForm form) : this(classInfo,rootPath,form, null)
        {
        }
        
        public bool Build()
        {            
            // The work runs on a task, but Result blocks until it ends, so Build stays
            // synchronous. Any exception thrown inside reaches the caller wrapped in an
            // AggregateException.
            return  Task<Boolean>.Factory.StartNew(() =>
             {
                 TargetLocation.Ensure(OutputFile);
                 using (FileStream stream = OutputFile.Create())
                 {
                     using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                     {
                         CSharpCodeProvider provider = new CSharpCodeProvider();
                         ICodeGenerator generator = provider.CreateGenerator(writer);
                         CodeGeneratorOptions options = new CodeGeneratorOptions();
                         _logger.Debug("Generating code to file : " + OutputFile);
                         generator.GenerateCodeFromCompileUnit(this.CompileUnit, writer, options);
                         // Namespaces[0] requires at least one namespace in the unit before Build
                         // is called.
                         generator.GenerateCodeFromNamespace(this.CompileUnit.Namespaces[0], writer, options);
                     }
                 }
                 return true;
             }).Result;
        }
    }
}
