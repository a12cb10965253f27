/*
 * Collects CodeDom declarations in a compile unit and compiles them with the C# provider into a
 * library assembly on disk at the configured path. Callers fill CompileUnit before calling
 * Compile. ReferencedAssemblies starts as System.dll only and can be replaced wholesale. Compiler
 * diagnostics are turned into a CodeBuilderCompileException.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;

namespace Xtee.CodeDom
{
    public class AssemblyCompiler : ICodeBuilder
    {
        private string assemblyPath;

        public string AssemblyPath
        {
            get { return assemblyPath; }
            set { assemblyPath = value; }
        }

        public string[] ReferencedAssemblies
        {
            get { return referencedAssemblies; }
            set { referencedAssemblies = value; }
        }

        private string[] referencedAssemblies = new string[] {
                                                       "System.dll"
                                                   };

        private CodeCompileUnit cscu = new CodeCompileUnit();

       

        public AssemblyCompiler(string assemblyPath)
        {
            // Both null and empty paths are rejected, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(assemblyPath))
                throw new ArgumentNullException("assemblyPath");
            this.assemblyPath = assemblyPath;
        }

        public CodeCompileUnit CompileUnit
        {
            get { return cscu; }
        }

        public FileInfo Compile()
        {
            CodeDomProvider provider = new CSharpCodeProvider();
            
            var parms = new CompilerParameters();
            parms.GenerateExecutable = false;
            parms.GenerateInMemory = false;
            parms.OutputAssembly = assemblyPath;
            parms.IncludeDebugInformation = true;
            // Whatever array ReferencedAssemblies holds at this moment is used, so replacing it
            // must keep System.dll if generated code needs it.
            parms.ReferencedAssemblies.AddRange(referencedAssemblies);

            CompilerResults compilerResults = provider.CompileAssemblyFromDom(parms, CompileUnit);

            // The provider's Errors collection also holds warnings, so any entry, warning or
            // error, aborts with an exception.
            if (compilerResults.Errors.Count > 0)
            {
                throw new CodeBuilderCompileException(CodeBuilderCompileException.ConvertToString(compilerResults.Errors));
            }

            // The FileInfo describes the output path as given.
            return new FileInfo(assemblyPath);
        }
    }
}
