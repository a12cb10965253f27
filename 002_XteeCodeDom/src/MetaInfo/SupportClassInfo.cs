using Xtee.CodeDom.DeclarationBuilders;
using Xtee.CodeDom.Filewriter;

namespace Xtee.CodeDom.MetaInfo
{
    /// <summary>
    /// Describes a support class that is written from a ready CodeTypeDeclarationBuilder instead of
    /// a schema type.
    /// </summary>
    public class SupportClassInfo : ClassInfo
    {
        private readonly CodeTypeDeclarationBuilder _declarationBuilder;

        public SupportClassInfo(SupportClassNameInfo classNameInfo, CodeTypeDeclarationBuilder declarationBuilder) 
            : base(classNameInfo)
        {
            _declarationBuilder = declarationBuilder;
        }

        /// <summary>
        /// Null if the stored name info is not a SupportClassNameInfo; the constructor only accepts
        /// that type, though.
        /// </summary>
        public SupportClassNameInfo NameInfo
        {
            get
            {
                return GetNameInfo() as SupportClassNameInfo;
            }
        }

        public override ClassWriter CreateWriter(string rootPath, string serializersRootPath, CodeBuilderForm form)
        {
            // Writes under serializersRootPath; rootPath and form are not used.
            return new SupportClassWriter(serializersRootPath, _declarationBuilder, this);
        }
    }
}
