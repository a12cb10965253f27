/*
 * Describes a property's type by its C# full name and schema type. It also works out whether that
 * name maps to a .NET runtime type, meaning either a listed system type or an Xtee.Core type with
 * a runtime mapping. Builtintype and IsRuntimeType are evaluated lazily from FullName, and
 * subclasses decide whether the type is user-defined or abstract.
 */
using Xtee.Core;
using Xtee.CodeDom.Wrapper;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using Xtee.Core.Schema;

namespace Xtee.CodeDom.MetaInfo {

    public abstract class TypeInfo {

        public readonly XmlSchemaType XmlSchemaType;

        protected string FullName;
        private Type _builtInType;

        protected SchemaObjectClassInfo Owner;
        protected ISchemaObjectResolver Resolver { get { return Owner.Resolver; } }
        public abstract bool IsUserDefined { get; }
        public abstract bool IsAbstract { get; }

        private bool? _isRuntimeType;
        public Type Builtintype {
            get {
                // A null result isn't cached, so names with no built-in type are evaluated again
                // on every read, and an Xtee.Core type lacking a mapping throws each time.
                return _builtInType ?? (_builtInType = EvalBuiltinType(FullName));
            }
        }

        /// <summary>
        /// Cached in a nullable bool after the first read. FullName is compared as stored, so a
        /// name still carrying global:: doesn't match the system list.
        /// </summary>
        public bool IsRuntimeType {
            get {
                return (bool)(_isRuntimeType ?? (_isRuntimeType =
                    (IsSystemType(FullName) ||
                            (Type.GetType(FullName + ", Xtee.Core") != null &&
                             TypeMappings.GetRuntimeType(Type.GetType(FullName + ", Xtee.Core")) != null))));
            }
        }


        /// <summary>
        /// Null whenever Builtintype is null.
        /// </summary>
        public Type RuntimeType {
            get {
                return IsBuiltIn() ? Builtintype : null;
            }
        }

        public TypeInfo(string fullName, XmlSchemaType xmlSchemaType, SchemaObjectClassInfo owner) {
            Owner = owner;
            XmlSchemaType = xmlSchemaType;
            // Only a global::Xtee.Core.Schema name loses its eight-character global:: prefix here,
            // so global::Xtee.Core.Schema.Foo becomes Xtee.Core.Schema.Foo. Other global:: names
            // keep the prefix until EvalBuiltinType strips it for its own lookup.
            if (fullName.StartsWith("global::Xtee.Core.Schema"))
                fullName = fullName.Remove(0, 8);
            FullName = fullName;
        }

        public bool IsBuiltIn() {
            return Builtintype != null;
        }

        /// <summary>
        /// Matches exact strings against fixed names, including nullable and byte-array forms and
        /// MultipartFile. Anything else, such as a name with global:: or spaces, is not a system
        /// type.
        /// </summary>
        protected static bool IsSystemType(string fullName) {
            switch (fullName) {
                case "System.DateTime": return true;
                case "System.DateTime?": return true;
                case "System.TimeSpan": return true;
                case "System.TimeSpan?": return true;
                case "System.Boolean": return true;
                case "System.Byte": return true;
                case "System.SByte": return true;
                case "System.Char": return true;
                case "System.Decimal": return true;
                case "System.Double": return true;
                case "System.Single": return true;
                case "System.Int32": return true;
                case "System.UInt32": return true;
                case "System.Int64": return true;
                case "System.UInt64": return true;
                case "System.Object": return true;
                case "System.Int16": return true;
                case "System.UInt16": return true;
                case "System.String": return true;
                case "System.Boolean?": return true;
                case "System.Byte?": return true;
                case "System.SByte?": return true;
                case "System.Char?": return true;
                case "System.Decimal?": return true;
                case "System.Double?": return true;
                case "System.Single?": return true;
                case "System.Int32?": return true;
                case "System.UInt32?": return true;
                case "System.Int64?": return true;
                case "System.UInt64?": return true;
                case "System.Int16?": return true;
                case "System.UInt16?": return true;
                case "System.Byte[]": return true;
                case "System.Byte[]?": return true;
                case "Xtee.Core.MultipartFile": return true;
                default: return false;
            }

        }

        public override string ToString() {
            return FullName;
        }

        /// <summary>
        /// Names under Xroad.Eu.Xsd.Identifiers are never built in. A type found in Xtee.Core must
        /// have a runtime mapping or this throws, except MultipartFile, which is returned as
        /// itself. A listed nullable name (System.Int32?) gives its underlying type. A name found in
        /// neither place and not a listed system type gives null.
        /// </summary>
        protected Type EvalBuiltinType(string fullName) {

            Type result = null;
            if (fullName.StartsWith("global::"))
                fullName = fullName.Remove(0, 8);
            if (fullName.StartsWith("Xroad.Eu.Xsd.Identifiers"))
                return null;
            // The name is qualified with the Xtee.Core assembly, so core types are looked for
            // first, before the system list is tried.
            var coreType = Type.GetType(fullName + ", Xtee.Core");
            if (coreType != null) {
                if (coreType == typeof(MultipartFile))
                    return coreType;
                result = TypeMappings.GetRuntimeType(coreType);
                if (result == null)
                    throw new Exception("Couldnt resolve system type for : " + coreType);
            } else {
                if (IsSystemType(fullName)) {
                    // Trimming ? turns System.Int32? into System.Int32 and System.Byte[]? into
                    // System.Byte[], both of which Type.GetType can load.
                    result = Type.GetType(fullName.TrimEnd('?'));
                    if (result == null)
                        throw new Exception("Couldnt resolve system type by : " + fullName);
                }
            }
            return result;
        }
    }
}
