using System;
using System.Xml;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Reflection;
using System.Reflection.Emit;
using Xtee.Core.Types;
using Xtee.Core.Attributes;
using Xtee.Core.Mime.Message;

namespace Xtee.Core
{
    /// <summary>
    /// Binds one serialized type to its serializer type and XML type name, and builds both creation
    /// delegates once at construction, so later object creation needs no reflection.
    /// </summary>
    public class SerializationMetadata : IEquatable<SerializationMetadata>
    {
        #region Private suff

        private readonly SerializerDelegate _serializerObjectDelegate;
        private readonly EntityObjectDelegate _entityObjectDelegate;

        #endregion

        #region equals & hashcode

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(SerializationMetadata other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // SerializerType is not compared, so two serializers for the same type and name count
            // as equal.
            return TypeQualifiedName.Equals(other.TypeQualifiedName) && SerializedType == other.SerializedType && IsForMessage.Equals(other.IsForMessage);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param><exception cref="T:System.NullReferenceException">The <paramref name="obj"/> parameter is null.</exception><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((SerializationMetadata)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Lets the multiplications wrap on overflow instead of throwing.
            unchecked
            {
                int result = TypeQualifiedName.GetHashCode();
                result = (result * 397) ^ SerializedType.GetHashCode();
                result = (result * 397) ^ IsForMessage.GetHashCode();
                return result;
            }
        }

        #endregion

        #region Props

        public XmlQualifiedName TypeQualifiedName { get; private set; }

        public Type SerializerType { get; private set; }

        public Type SerializedType { get; private set; }

        public bool IsPrimary { get; private set; }

        protected internal bool IsForMessage
        {
            // Recomputed on each call from SerializedType.
            get { return typeof(IMessage).IsAssignableFrom(SerializedType); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationMetadata"/> class.
        /// </summary>
        /// <param name="serializedType">Type object represents which is represented by serializer</param>
        /// <param name="isPrimary">Indication if there are more serializer for same serializedType. </param>
        /// <param name="serializer">Serializer for serializedType</param>
        /// <param name="qualifiedName">the specified local name and namespace URI combination</param>
        protected SerializationMetadata(Type serializedType, bool isPrimary, Type serializer, XmlQualifiedName qualifiedName)
        {
            // IsEmpty is true only when both the name and the namespace are empty.
            if (qualifiedName.IsEmpty)
            {
                throw new ArgumentException("qualifiedName cannot be empty!");
            }
            SerializedType = serializedType;
            TypeQualifiedName = qualifiedName;
            SerializerType = serializer;
            IsPrimary = isPrimary;

            // Built before the serializer delegate, so a non-class type or one without a public
            // parameterless constructor throws first.
            _entityObjectDelegate = CreateEntityObjectDelegate();
            _serializerObjectDelegate = CreateSerializerObjectDelegate();
        }

        public static SerializationMetadata Create(Type type, Type serializer)
        {
            // Inherit is false, so the attribute must sit on the serializer class itself; only the
            // first one found is used.
            var attr = serializer.GetCustomAttributes(typeof(Attributes.XmlTypeAttribute), false);
            if (attr.Length == 0) throw new Exception("XmlTypeAttribute attribute required [" + serializer.FullName + "]!");

            var xmltype = (Attributes.XmlTypeAttribute)attr[0];

            if (string.IsNullOrEmpty(xmltype.Namespace))
            {
                throw new ArgumentException(string.Format("Namespace of XmlTypeAttribute cannot be empty {0}", serializer.FullName));
            }

            if (String.IsNullOrEmpty(xmltype.Name))
            {
                throw new ArgumentException(string.Format("Name of XmlTypeAttribute cannot be empty {0}", serializer.FullName));
            }

            if (xmltype.Target == null)
            {
                throw new ArgumentException(string.Format("Target of XmlTypeAttribute cannot be null {0}", serializer.FullName));
            }
            
            var qn = new XmlQualifiedName(xmltype.Name, xmltype.Namespace);

            // IsPrimary is true only for an exact match with Target, e.g. a subclass mapped to a
            // serializer whose Target is its base gets false.
            return new SerializationMetadata(type, type == xmltype.Target, serializer, qn);
        }

        /// <summary>
        /// Shorthand for delegate.
        /// </summary>
        /// <returns></returns>
        private SerializerDelegate CreateSerializerObjectDelegate()
        {
            // Needs a public constructor on SerializerType taking exactly SerializedType;
            // GetConstructor returns null otherwise and building the method fails.
            var method = new DynamicMethod("MyCtor", SerializerType, new[] { typeof(object) }, SerializerType.Module, true);

            ILGenerator generator = method.GetILGenerator();

            generator.Emit(OpCodes.Nop);
            generator.Emit(OpCodes.Ldarg_0); // self object
            // The argument arrives as object and reaches the constructor without a cast, so
            // callers must check its type first, as NewSerializer does.
            generator.Emit(OpCodes.Newobj, SerializerType.GetConstructor(new[] { SerializedType })); // constructor

            generator.Emit(OpCodes.Ret);     // return self

            return (SerializerDelegate)method.CreateDelegate(typeof(SerializerDelegate));
        }

        private EntityObjectDelegate CreateEntityObjectDelegate()
        {
            // Interfaces are abstract too, so they get a null delegate here and never reach the
            // class check below.
            if (SerializedType.IsAbstract)
            {
                return null;
            }
            if (!SerializedType.IsClass)
            {
                throw new Exception(string.Format("Serialized type must be class [{0}]", SerializedType.FullName));
            }
            // Finds only a public parameterless constructor.
            var constructorInfo = SerializedType.GetConstructor(Type.EmptyTypes);
            if (constructorInfo == null) throw new Exception("Type [" + SerializedType.FullName + "] must have public empty constructor");

            var method = new DynamicMethod("Constructor", SerializedType, Type.EmptyTypes, GetType().Module, true);

            ILGenerator generator = method.GetILGenerator();

            generator.Emit(OpCodes.Nop);
            generator.Emit(OpCodes.Newobj, constructorInfo); // constructor

            generator.Emit(OpCodes.Ret);     // return self

            return (EntityObjectDelegate)method.CreateDelegate(typeof(EntityObjectDelegate));
        }

        #endregion

        public AbstractXteeSerializable NewSerializer(object arg)
        {
            // NewEntity yields null for abstract types, so a null here most likely came from
            // there; that case gets its own message.
            if (arg == null)
            {
                if (SerializedType.IsAbstract)
                {
                    throw new SerializationException("Argument for serializer cannot be null. (Probably entity type for resolved for serialization was abstract and cannot be instantiated!)");
                }
                else
                {
                    throw new SerializationException("Argument for serializer cannot be null!");
                }
            }

            // Accepts instances of subclasses as well as SerializedType itself.
            if (SerializedType.IsInstanceOfType(arg))
            {
                return _serializerObjectDelegate(arg);
            }
            throw new SerializationException("This serializer can be created only for type [" + SerializedType.FullName + "]. ["+arg.GetType().FullName+"] not suitable!");
        }

        /// <summary>
        /// Creates new entity object.
        /// </summary>
        /// <typeparam name="T">Type of object we are creating</typeparam>
        /// <returns>Object of type we are trying to create</returns>
        public T NewEntity<T>()
        {
            // Abstract types have no entity delegate; returning default(T) (null for reference
            // types) avoids invoking a null delegate.
            if (SerializedType.IsAbstract)
            {
                return default(T);
            }

            // Throws InvalidCastException when T is not assignable from SerializedType.
            return (T)this._entityObjectDelegate();
        }
    }
}
