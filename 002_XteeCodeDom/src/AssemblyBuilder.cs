/*
 * Compiles a CodeDOM compile unit into a library assembly on disk. Callers fill the unit returned
 * by CompileUnit and then call the public Build. Build passes the unit and the referenced assembly
 * list to the C# code provider, which writes to the path given to the constructor. Compiler
 * diagnostics are raised as one exception rather than returned.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;

namespace Xtee.CodeDom
{
    public class AssemblyBuilder : ICodeBuilder
    {       
        private string assemblyPath;

        public string AssemblyPath
        {
            get { return assemblyPath; }
            set { assemblyPath=value; }
        }

        /// <summary>
        /// Defaults to System.dll only. Assigning a new array replaces this default rather than
        /// adding to it, so System.dll must be listed again if it is still needed.
        /// </summary>
        private string[] referencedAssemblies = new string[]{"System.dll"};

        public string[] ReferencedAssemblies
        {
            get { return referencedAssemblies; }
            set { referencedAssemblies = value; }
        }

        private CodeCompileUnit cscu = new CodeCompileUnit();
       
       
        public AssemblyBuilder(String assemblyPath)
        {
            if (String.IsNullOrEmpty(assemblyPath)) throw new ArgumentNullException("assemblyPath");
            this.assemblyPath = assemblyPath;
        }

        bool ICodeBuilder.Build()
        {
            throw new NotImplementedException();
        }

        public CodeCompileUnit CompileUnit
        {
            get { return this.cscu; }
        }

        public CodeBuilderForm Form
        {
            get { throw new NotImplementedException(); }
        }

        public FileInfo OutputFile
        {
            get { throw new NotImplementedException(); }
        }

        public bool Build()
        {
            CodeDomProvider provider = new CSharpCodeProvider();

            CompilerParameters options= new CompilerParameters();
            options.GenerateExecutable = false;
            // The assembly is written to OutputAssembly and includes debug information, so a .pdb
            // is produced beside it.
            options.GenerateInMemory = false;
            options.OutputAssembly = assemblyPath;
            options.IncludeDebugInformation = true;
            
            options.ReferencedAssemblies.AddRange(referencedAssemblies);            
            CompilerResults results = provider.CompileAssemblyFromDom(options, this.CompileUnit);

            // Errors holds warnings as well as errors, so any entry, even a warning, leads to the
            // exception. Build returns true only when the collection is empty.
            if (results.Errors.Count > 0)
            {
                throw new CodeBuilderCompileException(CodeBuilderCompileException.ConvertToString(results.Errors));
            }
            return true;
        }
    }
}
