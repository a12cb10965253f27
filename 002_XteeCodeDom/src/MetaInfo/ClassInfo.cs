/*
 * Base for every generatable or placeholder class description: it holds a ClassNameInfo and a way
 * to create the writer that emits the class. Equality and hashing depend only on that name info,
 * so two descriptions with equal names count as the same class in collections. Subclasses choose
 * the writer, whether generation is possible, and where the file goes.
 */
using System.IO;
using Xtee.CodeDom.Filewriter;

namespace Xtee.CodeDom.MetaInfo
{
    public abstract class ClassInfo
    {
        private readonly ClassNameInfo nameInfo;

        public abstract ClassWriter CreateWriter(string rootPath, string serializersRootPath, CodeBuilderForm form);

        protected ClassInfo(ClassNameInfo nameInfo)
        {
            this.nameInfo = nameInfo;
        }

        protected bool Equals(ClassInfo other)
        {
            // The two-argument Equals here is the static object.Equals, which tolerates null name
            // infos on either side.
            return Equals(nameInfo, other.nameInfo);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact runtime types must match, so a subclass and its base never compare equal even
            // with the same name info.
            if (obj.GetType() != GetType()) return false;
            return Equals((ClassInfo) obj);
        }

        public virtual bool CanGenerate()
        {
            return true;
        }

        public SchemaObjectClassInfo NestContainer { get; set; }

        public SchemaObjectClassInfo Parent { get; set; }

        public Core.ISchemaObjectResolver Resolver
        {
            get { return nameInfo.Resolver; }
        }

        public override int GetHashCode()
        {
            return nameInfo.GetHashCode();
        }

        public static bool operator ==(ClassInfo left, ClassInfo right)
        {
            // Delegates to static object.Equals, which handles null operands and then calls the
            // virtual Equals above.
            return Equals(left, right);
        }

        public static bool operator !=(ClassInfo left, ClassInfo right)
        {
            return !Equals(left, right);
        }

        public virtual IFileNameResolver FileResolver
        {
            get { return new DefaultFileNameResolver(); }
        }

        public ClassNameInfo GetNameInfo()
        {
            return nameInfo;
        }
    }

    public class DefaultFileNameResolver : IFileNameResolver
    {
        /// <summary>
        /// Places the file using only the class name info under rootPath; the form is not
        /// consulted.
        /// </summary>
        public FileInfo Resolve(ClassInfo classInfo, string rootPath, CodeBuilderForm form)
        {
            return classInfo.GetNameInfo().ToFile(rootPath, string.Empty, string.Empty, string.Empty);
        }
    }
}
