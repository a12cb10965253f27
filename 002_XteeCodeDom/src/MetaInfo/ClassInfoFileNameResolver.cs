/*
 * Picks the .cs file a generated class or its serializer is written to, choosing folder and suffix
 * by form; ClassNameInfo.ToFile builds the full path.
 */
using System;
using System.IO;

namespace Xtee.CodeDom.MetaInfo {
    public class ClassInfoFileNameResolver : IFileNameResolver {

        public FileInfo Resolve(ClassInfo classInfo, string rootPath, CodeBuilderForm form) {
            var isMessageType = (classInfo as SchemaObjectClassInfo).IsMessage;
            FileInfo file;
            // Message classes get no Entities folder, and any form other than these two throws.
            if (form == CodeBuilderForm.TargetClass)
                file = classInfo.GetNameInfo().ToFile(rootPath, isMessageType ? string.Empty : "Entities", string.Empty, string.Empty);
            else if (form == CodeBuilderForm.TargetSerializer)
                file = classInfo.GetNameInfo().ToFile(rootPath, "Serializers", string.Empty, "Serializer");
            else
                throw new NotImplementedException("Unknown form.");
            return file;
        }
    }
}
