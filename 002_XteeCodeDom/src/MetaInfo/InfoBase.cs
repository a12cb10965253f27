/*
 * Base for one property of a generated class, an element or an attribute. Subclasses supply the
 * names, schema names, type info and occurrence flags. From these it derives the C# type text used
 * in generated code, caches each result on first read, and reaches the schema resolver through the
 * owning class.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Xtee.Core;
using Xtee.Core.Utils;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.Wrapper;
using System;
using System.IO;
using System.Linq;

namespace Xtee.CodeDom.MetaInfo {
    public abstract class InfoBase {

        private string _systemEquivalentFullTypeName;
        private string _fullTypeName;

        public abstract string ElementPath { get; }
        public abstract string Name { get; }
        public abstract string FullName { get; }
        public abstract XmlQualifiedName QualifiedName { get; }
        public abstract XmlQualifiedName SchemaTypeName { get; }
        public abstract TypeInfo TypeInfo { get; }
        public abstract bool IsAnonymous { get; }
        public abstract bool IsNullable { get; }
        public abstract bool IsArray { get; }
        public abstract bool IsRequired { get; }
        /// <summary>
        /// Throws if Owner is null, whereas GetFullTypeName tolerates a null owner.
        /// </summary>
        public ISchemaObjectResolver Resolver { get { return Owner.Resolver; } }
        public string NameCamelCase { get { return StringUtils.LowerFirstCharacter(Name); } }
        public SchemaObjectClassInfo Owner { get; }

        protected InfoBase(SchemaObjectClassInfo owner) {
            Owner = owner;
        }

        /// <summary>
        /// Anonymous types are generated nested inside their owner, so an owner path Order.Item and
        /// a FullName Line give Order.Item.Line. Optional runtime types gain a ? unless the text is
        /// System.String, MultipartFile, an Xtee.Core.Schema type or an array, so an optional
        /// System.Int32 becomes System.Int32?.
        /// </summary>
        protected virtual string GetFullTypeName() {
            var result = FullName;
            if (IsAnonymous && Owner != null)
                result = Owner.GetFullParentPath() + "." + result;
            if (!IsRequired && TypeInfo.IsRuntimeType && result != "System.String" && result != typeof(MultipartFile).FullName && !result.Contains("Xtee.Core.Schema") &&
                !result.Contains("[]")) result += "?";
            return result;
        }

        public string SystemEquivalentFullTypeName {
            get {
                // Once set, the cached text is returned, including the empty string stored for a
                // type with no built-in mapping.
                if (_systemEquivalentFullTypeName != null) return _systemEquivalentFullTypeName;
                if (TypeInfo.Builtintype?.FullName != null) {
                    string result = TypeInfo.Builtintype.FullName;
                    if (!IsRequired && (TypeInfo.Builtintype.FullName != "System.String" && TypeInfo.Builtintype.FullName != "System.Byte[]" && TypeInfo.Builtintype.FullName != typeof(MultipartFile).FullName))
                        result = _systemEquivalentFullTypeName = result + "?";
                    if (result == typeof(MultipartFile).FullName)
                        result = _systemEquivalentFullTypeName = "global::" + typeof(MultipartFile).FullName;
                    return _systemEquivalentFullTypeName = result;
                }
                return _systemEquivalentFullTypeName = "";
            }
        }

        /// <summary>
        /// Computed once, so later changes to the owner's nesting aren't reflected.
        /// </summary>
        public string FullTypeName { get { return _fullTypeName ?? (_fullTypeName = GetFullTypeName()); } }

        public override string ToString() {
            return "Type-> " + FullTypeName + "; PropertyName->" + Name;
        }

        public string GetElementPath() {
            return ElementPath;
        }
    }
}
