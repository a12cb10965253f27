/*
 * Resolves a simple-type class's output file through its name info, passing the root path and a
 * SimpleTypes folder name.
 */
using System.IO;

namespace Xtee.CodeDom.MetaInfo {
    public class SimpleTypeClassInfoFileNameResolver : IFileNameResolver {
        public FileInfo Resolve(ClassInfo classInfo, string rootPath, CodeBuilderForm form) {
            return classInfo.GetNameInfo().ToFile(rootPath, "SimpleTypes", string.Empty, string.Empty);
        }

    }
}
