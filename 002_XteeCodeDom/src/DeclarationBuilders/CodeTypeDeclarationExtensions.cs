using System.CodeDom;

namespace Xtee.CodeDom.DeclarationBuilders
{
    /// <summary>
    /// Fluent additions to a type declaration; each returns the declaration it was given.
    /// </summary>
    public static class CodeTypeDeclarationExtensions
    {
        public static CodeTypeDeclaration With(this CodeTypeDeclaration declaration, ICanAddToCodeDeclaration member)
        {
            member.AddTo(declaration);
            return declaration;
        }

        public static CodeTypeDeclaration WithMember(this CodeTypeDeclaration declaration, CodeTypeMember member)
        {
            declaration.Members.Add(member);
            return declaration;
        }
    }
}
