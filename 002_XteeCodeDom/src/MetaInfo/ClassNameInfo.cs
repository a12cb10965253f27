/*
 * Holds a generated class's name, namespace and resolver, and turns them into a global::-qualified
 * name and an output file path. Two instances are equal only when their runtime types match and
 * Name and Namespace compare equal ordinally. The hash uses the same two fields, so instances can
 * key dictionaries and sets. Name and Namespace have protected setters, so a subclass that renames
 * an instance changes its hash while it sits in such a collection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Xtee.Core;

namespace Xtee.CodeDom.MetaInfo
{
    public abstract class ClassNameInfo
    {
        #region Equality members

        protected bool Equals(ClassNameInfo other)
        {
            return string.Equals(Namespace, other.Namespace) && string.Equals(Name, other.Name);
        }

        [SuppressMessage( "ReSharper", "BaseObjectGetHashCodeCallInGetHashCode")]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A subclass instance with the same name and namespace is therefore not equal.
            if (obj.GetType() != GetType()) return false;
            return Equals((ClassNameInfo) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Namespace != null ? Namespace.GetHashCode() : 0)*397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ClassNameInfo left, ClassNameInfo right)
        {
            // object.Equals(left, right) settles null and same-reference cases before it calls the
            // Equals override.
            return Equals(left, right);
        }

        public static bool operator !=(ClassNameInfo left, ClassNameInfo right)
        {
            return !Equals(left, right);
        }

        #endregion 
        protected ClassNameInfo(string name, string @namespace, ISchemaObjectResolver resolver)
        {
            Name = name;
            Namespace = @namespace;
            Resolver = resolver;
        }

        public string Name { get; protected set; }

        public string Namespace { get; protected set; }

        public ISchemaObjectResolver Resolver { get; private set; }

        public string GlobalName
        {
            get
            {
                if (String.IsNullOrEmpty(Namespace))
                    return Name;
                // Example: Namespace Ns and Name Foo give global::Ns.Foo, while an empty namespace
                // gives just Foo.
                return "global::" + Namespace + "." + Name;
            }
        }

        public override string ToString()
        {
            return GlobalName;
        }

        /// <summary>
        /// Relatief pad vanaf rootPath voor de klasse
        /// </summary>
        public FileInfo ToFile(string rootPath, string folder, string prefix, string suffix)
        {
            if (this is MessageClassNameInfo)
            {
                folder = Path.Combine("Messages", folder);
            }
            if (this is HeaderClassNameInfo)
            {
                folder = Path.Combine("Headers", folder);
            }
            // Example: root out, namespace A.B, folder Entities and Name List<X> give
            // out/A.B/Entities/List_X_.cs, with the dotted namespace kept as one folder; for a
            // message class the folder becomes Messages/Entities.
            return new FileInfo(Path.Combine(rootPath,
                                             GetNamespaceFolder(), folder,
                                             prefix + Name.Replace('<', '_').Replace('>', '_') + suffix + ".cs"));
        }

        public virtual string GetNamespaceFolder()
        {
            return Namespace;
        }
    }
}
