/*
 * Abstract base for writers that emit the code for one target class.
 */
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.Filewriter
{
    public abstract class ClassWriter
    {
        public ClassInfo TargetClass { get; protected set; }

        public abstract ClassWriter Write();
    }
}
