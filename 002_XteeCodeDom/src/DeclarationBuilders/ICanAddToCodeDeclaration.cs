/*
 * Contract for parts that add their members to a CodeDOM type declaration.
 */
namespace Xtee.CodeDom.DeclarationBuilders
{
    using System.CodeDom;

    public interface ICanAddToCodeDeclaration
    {
        void AddTo(CodeTypeDeclaration codeTypeDeclaration);
    }
}
