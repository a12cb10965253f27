/*
 * Writes one support source file. It creates a namespace named after the target, fills it with the
 * declarations from the given builder and adds imports. It then attaches the namespace to a
 * FileBuilder compile unit and builds the file.
 */
using System.CodeDom;
using System.Linq;
using Xtee.CodeDom.DeclarationBuilders;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core.Services.Description;

namespace Xtee.CodeDom.Filewriter
{
    public class SupportClassWriter : ClassWriter
    {
        private readonly CodeTypeDeclarationBuilder _declarationBuilder;
        private readonly SupportClassInfo _target;

        private readonly ICodeBuilder _codeBuilder;

        public SupportClassWriter(string rootPath, CodeTypeDeclarationBuilder declarationBuilder, SupportClassInfo target)
        {
            _declarationBuilder = declarationBuilder;
            _target = target;
            _codeBuilder = new FileBuilder(target, rootPath, CodeBuilderForm.TargetClass);
        }

        public override ClassWriter Write()
        {
            var codeNamespace = new CodeNamespace(_target.NameInfo.Namespace);
            // ToArray enumerates Build here, so a lazy builder does its work only at this point.
            codeNamespace.Types.AddRange(_declarationBuilder.Build().ToArray());
            AddUsings(codeNamespace);
            // Each Write call adds another namespace to the same compile unit.
            _codeBuilder.CompileUnit.Namespaces.Add(codeNamespace);

            _codeBuilder.Build();

            return this;
        }

        private void AddUsings(CodeNamespace ns)
        {
            // The global:: prefix keeps the imported names from resolving relative to the
            // generated namespace.
            ns.Imports.Add(new CodeNamespaceImport("global::" + _target.NameInfo.TargetNamespace));
            ns.Imports.Add(new CodeNamespaceImport("global::" + _target.NameInfo.TargetNamespace + ".Messages"));
            ns.Imports.Add(new CodeNamespaceImport("global::Xtee.Core"));
            ns.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
        }
    }
}
