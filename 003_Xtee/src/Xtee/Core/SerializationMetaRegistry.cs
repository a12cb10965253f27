using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using log4net;
using Xtee.Core.Exceptions;
using Xtee.Core.Types;

namespace Xtee.Core
{
    /// <summary>
    /// Finds the serializer of a type or of an XML type name. It holds every AbstractXteeSerializable
    /// subclass carrying [XmlType(Name, Namespace, Target)] from Xtee.Core, from the entry assembly,
    /// from every loaded assembly that references Xtee.Core (also those loaded later), and from the
    /// assemblies registered explicitly (the adapter's xteeTypeAssemblies, the client's
    /// MappingAssemblies). The first serializer found for a type or a name is kept.
    /// </summary>
    public static class SerializationMetaRegistry
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SerializationMetaRegistry));

        private static readonly object SyncRoot = new object();
        private static readonly Dictionary<Type, SerializationMetadata> ByType = new Dictionary<Type, SerializationMetadata>();
        private static readonly Dictionary<XmlQualifiedName, SerializationMetadata> ByName = new Dictionary<XmlQualifiedName, SerializationMetadata>();
        // Metadata made for a subclass of a registered type (nearest registered base), per subclass.
        private static readonly Dictionary<Type, SerializationMetadata> Derived = new Dictionary<Type, SerializationMetadata>();
        private static readonly HashSet<string> Scanned = new HashSet<string>();
        private static readonly List<IXteeOperationMetainfoList> OperationLists = new List<IXteeOperationMetainfoList>();
        private static readonly HashSet<string> RegisteredNames = new HashSet<string>();
        private static volatile bool initialized;

        private static readonly string CoreName = typeof(SerializationMetaRegistry).Assembly.GetName().Name;

        /// <summary>
        /// The serializer metadata of clazz's type: the exact registered type, else the nearest
        /// registered base type (the metadata then creates that subclass), else an interface it
        /// implements.
        /// </summary>
        /// <exception cref="MissingSerializerException">no serializer is registered</exception>
        public static SerializationMetadata GetMetaData(object clazz)
        {
            if (clazz == null) throw new ArgumentNullException("clazz");
            return GetMetaData(clazz.GetType());
        }

        /// <exception cref="MissingSerializerException">no serializer is registered</exception>
        public static SerializationMetadata GetMetaData(Type type)
        {
            var metadata = FindMetaData(type);
            if (metadata == null)
                throw new MissingSerializerException(type);
            return metadata;
        }

        /// <exception cref="MissingSerializerException">no serializer is registered for that name</exception>
        public static SerializationMetadata GetMetaData(XmlQualifiedName qualifiedName)
        {
            var metadata = FindMetaData(qualifiedName);
            if (metadata == null)
                throw new MissingSerializerException(qualifiedName);
            return metadata;
        }

        /// <summary>
        /// As GetMetaData(Type), but null when nothing is registered.
        /// </summary>
        public static SerializationMetadata FindMetaData(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            EnsureInitialized();
            lock (SyncRoot)
            {
                var metadata = Lookup(type);
                if (metadata != null) return metadata;
            }
            // Not found: an assembly may have been loaded without the load event reaching us.
            if (ScanLoadedAssemblies() > 0)
            {
                lock (SyncRoot)
                {
                    return Lookup(type);
                }
            }
            return null;
        }

        /// <summary>
        /// As GetMetaData(XmlQualifiedName), but null when nothing is registered.
        /// </summary>
        public static SerializationMetadata FindMetaData(XmlQualifiedName qualifiedName)
        {
            if (qualifiedName == null) throw new ArgumentNullException("qualifiedName");
            EnsureInitialized();
            SerializationMetadata metadata;
            lock (SyncRoot)
            {
                if (ByName.TryGetValue(qualifiedName, out metadata)) return metadata;
            }
            if (ScanLoadedAssemblies() > 0)
            {
                lock (SyncRoot)
                {
                    if (ByName.TryGetValue(qualifiedName, out metadata)) return metadata;
                }
            }
            return null;
        }

        /// <summary>
        /// The operation lists (IXteeOperationMetainfoList implementations with a public
        /// parameterless constructor) found in the registered assemblies.
        /// </summary>
        public static IList<IXteeOperationMetainfoList> GetOperationLists()
        {
            EnsureInitialized();
            ScanLoadedAssemblies();
            lock (SyncRoot)
            {
                return OperationLists.ToArray();
            }
        }

        /// <summary>
        /// Registers the serializers and operation lists of an assembly (once per assembly).
        /// </summary>
        public static void Register(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException("assembly");
            EnsureInitialized();
            Scan(assembly);
        }

        /// <summary>
        /// Loads and registers the assemblies named (short or full names, as the configuration
        /// lists them). Empty names are passed over.
        /// </summary>
        public static void Register(IEnumerable<string> assemblyNames)
        {
            if (assemblyNames == null) return;
            foreach (var name in assemblyNames)
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(name.Trim())) continue;
                lock (SyncRoot)
                {
                    // Callers may pass their configured list on every call; each name loads once.
                    if (RegisteredNames.Contains(name.Trim())) continue;
                }
                Register(Assembly.Load(name.Trim()));
                lock (SyncRoot)
                {
                    RegisteredNames.Add(name.Trim());
                }
            }
        }

        private static SerializationMetadata Lookup(Type type)
        {
            SerializationMetadata metadata;
            if (ByType.TryGetValue(type, out metadata)) return metadata;
            if (Derived.TryGetValue(type, out metadata)) return metadata;

            SerializationMetadata baseMetadata = null;
            for (var t = type.BaseType; t != null && baseMetadata == null; t = t.BaseType)
                ByType.TryGetValue(t, out baseMetadata);
            if (baseMetadata == null)
                foreach (var i in type.GetInterfaces())
                    if (ByType.TryGetValue(i, out baseMetadata)) break;
            if (baseMetadata == null) return null;

            metadata = SerializationMetadata.Create(type, baseMetadata.SerializerType);
            Derived[type] = metadata;
            return metadata;
        }

        private static void EnsureInitialized()
        {
            if (initialized) return;
            lock (SyncRoot)
            {
                if (initialized) return;
                // The first scans run under the lock, so no lookup sees a half-filled registry.
                AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
                Scan(typeof(SerializationMetaRegistry).Assembly);
                var entry = Assembly.GetEntryAssembly();
                if (entry != null) Scan(entry);
                ScanLoadedAssemblies();
                initialized = true;
            }
        }

        private static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            if (ReferencesCore(args.LoadedAssembly))
                Scan(args.LoadedAssembly);
        }

        /// <summary>
        /// Scans the loaded assemblies that reference Xtee.Core and were not scanned yet; returns
        /// how many were scanned.
        /// </summary>
        private static int ScanLoadedAssemblies()
        {
            int count = 0;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (IsScanned(assembly) || !ReferencesCore(assembly)) continue;
                if (Scan(assembly)) count++;
            }
            return count;
        }

        private static bool ReferencesCore(Assembly assembly)
        {
            try
            {
                if (assembly.IsDynamic) return false;
                return assembly.GetReferencedAssemblies().Any(a => a.Name == CoreName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string KeyOf(Assembly assembly)
        {
            return assembly.FullName;
        }

        private static bool IsScanned(Assembly assembly)
        {
            lock (SyncRoot)
            {
                return Scanned.Contains(KeyOf(assembly));
            }
        }

        /// <summary>
        /// Registers what the assembly holds; false when it was scanned before.
        /// </summary>
        private static bool Scan(Assembly assembly)
        {
            lock (SyncRoot)
            {
                if (!Scanned.Add(KeyOf(assembly))) return false;
                if (assembly.IsDynamic) return true;

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    Log.Warn("Some types of " + assembly.FullName + " could not be loaded; the others are registered.", e);
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition) continue;
                    if (typeof(AbstractXteeSerializable).IsAssignableFrom(type))
                        AddSerializer(type);
                    else if (typeof(IXteeOperationMetainfoList).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                        AddOperationList(type);
                }
                return true;
            }
        }

        private static void AddSerializer(Type serializer)
        {
            var attributes = serializer.GetCustomAttributes(typeof(Attributes.XmlTypeAttribute), false);
            if (attributes.Length == 0) return;
            var attribute = (Attributes.XmlTypeAttribute)attributes[0];
            if (attribute.Target == null || string.IsNullOrEmpty(attribute.Name) || string.IsNullOrEmpty(attribute.Namespace))
            {
                Log.Warn("Serializer " + serializer.FullName + " is not registered: its XmlType needs Name, Namespace and Target.");
                return;
            }
            SerializationMetadata metadata;
            try
            {
                metadata = SerializationMetadata.Create(attribute.Target, serializer);
            }
            catch (Exception e)
            {
                Log.Warn("Serializer " + serializer.FullName + " is not registered.", e);
                return;
            }
            if (!ByType.ContainsKey(attribute.Target))
                ByType.Add(attribute.Target, metadata);
            else
                Log.Warn("Type " + attribute.Target.FullName + " has a serializer already; " + serializer.FullName + " is not used for it.");
            if (!ByName.ContainsKey(metadata.TypeQualifiedName))
                ByName.Add(metadata.TypeQualifiedName, metadata);
        }

        private static void AddOperationList(Type type)
        {
            try
            {
                OperationLists.Add((IXteeOperationMetainfoList)Activator.CreateInstance(type));
            }
            catch (Exception e)
            {
                Log.Warn("Operation list " + type.FullName + " is not registered.", e);
            }
        }
    }
}
