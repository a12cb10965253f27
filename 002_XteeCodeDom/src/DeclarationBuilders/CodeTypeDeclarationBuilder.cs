/*
 * Base for builders that supply CodeDOM type declarations through Build.
 */
using System.Collections.Generic;
using System.CodeDom;

namespace Xtee.CodeDom.DeclarationBuilders
{
    public abstract class CodeTypeDeclarationBuilder
    {
        public abstract IEnumerable<CodeTypeDeclaration> Build();
    }
}
