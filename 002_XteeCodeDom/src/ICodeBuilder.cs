/*
 * Contract for a code builder that exposes its CodeDOM compile unit, its target form and its
 * output file.
 */
namespace Xtee.CodeDom
{
    using System.CodeDom;
    using System.IO;

    public interface ICodeBuilder
    {
        CodeCompileUnit CompileUnit { get; }
        bool Build();
        CodeBuilderForm Form { get; }
        FileInfo OutputFile { get; }
    }
}
