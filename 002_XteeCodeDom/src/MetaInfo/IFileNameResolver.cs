/*
 * Maps class metadata, a root path and a target form to an output file, and lists particle kinds:
 * sequence, all, choice or unavailable.
 */
namespace Xtee.CodeDom.MetaInfo
{
    using System.IO;

    public interface IFileNameResolver
    {
        FileInfo Resolve(ClassInfo classInfo, string rootPath, CodeBuilderForm form);
    }

    public enum ParticleType
    {
        Sequence,
        All,
        Choice,
        Unavailable
    }
}
