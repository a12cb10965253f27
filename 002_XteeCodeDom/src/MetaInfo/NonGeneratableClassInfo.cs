/*
 * Placeholder class description for a type that cannot be generated. It keeps a reason and reports
 * CanGenerate as false. Asking it for a writer throws with that reason, so callers should check
 * CanGenerate first.
 */
using Xtee.CodeDom.Filewriter;

namespace Xtee.CodeDom.MetaInfo
{
    public class NonGeneratableClassInfo : ClassInfo
    {
        private string reason;

        public NonGeneratableClassInfo(string reason) : base(null)
        {
            this.reason = reason;
        }

        public override ClassWriter CreateWriter(string rootPath, string serializersRootPath, CodeBuilderForm form)
        {
            throw new NonGeneratableTypeException(reason);
        }

        public override bool CanGenerate()
        {
            return false;
        }
    }
}
