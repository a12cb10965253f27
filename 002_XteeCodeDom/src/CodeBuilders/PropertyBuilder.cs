/*
 * Builds CodeDom members for public properties that read and write private backing fields, taking
 * names and types either as strings or from a schema member description (InfoBase). GetProperty
 * and GetPrivateField both derive the field name through GetPrivateFieldName, so a property and
 * its field always refer to the same name. A caller adds both members for each schema member to
 * get a working property. Attribute members get their field from GetAttributePrivateField, which
 * can add a fixed or default initial value.
 */
using System;
using System.CodeDom;
using Xtee.Core.Utils;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.CodeBuilders
{
    public class PropertyBuilder
    {
        /// <summary>
        /// The CodeDom type is chosen by GetPropertyTypeName, so array, system-equivalent and
        /// schema type names are handled the same way as for the backing field.
        /// </summary>
        public CodeMemberProperty GetProperty(InfoBase clazzPropInfo)
        {
            return GetProperty(clazzPropInfo.Name, GetPropertyTypeName(clazzPropInfo));
        }

        /// <summary>
        /// The getter returns this.&lt;field&gt; and the setter assigns the incoming value to it,
        /// with no checks in between. The field itself is not created here and must be added
        /// separately with GetPrivateField.
        /// </summary>
        public CodeMemberProperty GetProperty(string propertyName, string propertyType)
        {
            var clazzProperty = new CodeMemberProperty();
            clazzProperty.Name = propertyName;
            clazzProperty.Type = new CodeTypeReference(propertyType);
            clazzProperty.Attributes = MemberAttributes.Public;
            clazzProperty.GetStatements.Add(
                new CodeMethodReturnStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),GetPrivateFieldName(propertyName))));
            clazzProperty.SetStatements.Add(new CodeAssignStatement(
                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), GetPrivateFieldName(propertyName)),
                new CodePropertySetValueReferenceExpression()));
            return clazzProperty;
        }

        /// <summary>
        /// Attribute members take their own path so that fixed and default values can become field
        /// initialisers; any other member goes through the array-aware overload.
        /// </summary>
        public CodeMemberField GetPrivateField(InfoBase clazzPropInfo)
        {
            if (clazzPropInfo is AttributeInfo)
            {
                return GetAttributePrivateField((AttributeInfo) clazzPropInfo);
            }
        
            return GetPrivateField(clazzPropInfo.Name, GetPropertyTypeName(clazzPropInfo), clazzPropInfo.IsArray);
        }

        public CodeMemberField GetPrivateField(string propertyName, string propertyType)
        {
            return GetPrivateField(propertyName, propertyType, false);
        }

        private CodeMemberField GetPrivateField(string propertyName, string propertyType, bool isArray)
        {
            var clazzPropertyBackingField = new CodeMemberField();
            clazzPropertyBackingField.Name = GetPrivateFieldName(propertyName);
            clazzPropertyBackingField.Attributes = MemberAttributes.Private;
            clazzPropertyBackingField.Type = new CodeTypeReference(propertyType);
            // Array members get a field initialiser that calls the array type's parameterless
            // constructor, so a freshly built object starts with an empty collection rather than
            // null.
            if (isArray)
            {
                clazzPropertyBackingField.InitExpression = new CodeObjectCreateExpression(propertyType);
            }

            return clazzPropertyBackingField;
        }

        private CodeMemberField GetAttributePrivateField(AttributeInfo attributeInfo)
        {
            var type = GetPropertyTypeName(attributeInfo);
            var fullTypeName = attributeInfo.FullTypeName;
            // The field is typed with the property type name, which may be the system-equivalent
            // name, while the initialisers below construct the schema's FullTypeName.
            var field = GetPrivateField(attributeInfo.Name, type);

            // A fixed value takes precedence over a default value; each is passed as an escaped
            // string literal to the type's constructor.
            if (!string.IsNullOrEmpty(attributeInfo.FixedValue))
            {
                field.InitExpression = new CodeObjectCreateExpression(fullTypeName, new CodePrimitiveExpression(attributeInfo.FixedValue));
            }
            else if (!string.IsNullOrEmpty(attributeInfo.DefaultValue))
            {
                field.InitExpression = new CodeObjectCreateExpression(fullTypeName, new CodePrimitiveExpression(attributeInfo.DefaultValue));
            }
            return field;
        }
        
        public string GetPropertyTypeName(InfoBase clazzPropInfo, bool instantiable)
        {
            // Any member flagged IsArray must be an ElementInfo, because it is cast to ElementInfo
            // to read ArrayFullTypeName.
            if (clazzPropInfo.IsArray) return ((ElementInfo)clazzPropInfo).ArrayFullTypeName;
            
            // A system-equivalent type name takes precedence over the schema type's own full name
            // whenever it is not null or empty.
            if (!string.IsNullOrEmpty(clazzPropInfo.SystemEquivalentFullTypeName)) return clazzPropInfo.SystemEquivalentFullTypeName;

            return clazzPropInfo.FullTypeName;
        }

        public string GetPropertyTypeName(InfoBase clazzPropInfo)
        {
            return GetPropertyTypeName(clazzPropInfo, true);
        }

        public string GetPrivateFieldName(string propertyName)
        {
            // Adding the "__" prefix keeps the field name distinct from the public property name,
            // even after StringUtils.LowerFirstCharacter has been applied.
            return "__" + StringUtils.LowerFirstCharacter(propertyName);
        }

        internal string GetPrivateFieldName(InfoBase info)
        {
            return GetPrivateFieldName(info.Name);
        }
    }
}
