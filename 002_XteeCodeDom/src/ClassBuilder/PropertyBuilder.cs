/*
 * Builds the CodeDOM parts of a generated data-class property: a public property and its private
 * backing field on this. The getter returns the field and the setter assigns it. Both builders get
 * the field name from GetPrivateFieldName, so a property and a field made from the same name refer
 * to each other. The type name comes from the schema type info, and its system equivalent name
 * wins when set. Fields for array-occurring properties also get an initializer, so the generated
 * collection starts non-null.
 */
using System;
using System.CodeDom;
using System.Web.Services.Description;
using Xtee.Core.Utils;
using Xtee.CodeDom;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.ClassBuilder
{
    public class PropertyBuilder
    {
        public CodeMemberProperty GetProperty(ClassPropertyInfo clazzPropInfo)
        {
            // Uses the same type-name rule as GetPrivateField(ClassPropertyInfo), so the property
            // and its field agree on type.
            return GetProperty(clazzPropInfo.PropertyName, GetPropertyTypeName(clazzPropInfo));
        }

        public CodeMemberProperty GetProperty(string propertyName, string propertyType)
        {
            // Emits `return this.<field>;` and `this.<field> = value;` with no checks of any kind.
            return new CodeMemberProperty()
            {
                Name = propertyName,
                Type = new CodeTypeReference(propertyType),
                Attributes = MemberAttributes.Public,
                GetStatements = { 
						new CodeMethodReturnStatement(
                            new CodeFieldReferenceExpression(
								new CodeThisReferenceExpression(),
								 GetPrivateFieldName( propertyName))) },
                SetStatements = { 
						new CodeAssignStatement(
                        new CodeFieldReferenceExpression(
								new CodeThisReferenceExpression(), 
								GetPrivateFieldName( propertyName)),
						new CodePropertySetValueReferenceExpression()) }
            };
        }

        public CodeMemberField GetPrivateField(ClassPropertyInfo clazzPropInfo)
        {
            // The array flag comes from the property's occurrence info and decides whether the
            // field is constructed at declaration.
            return GetPrivateField(clazzPropInfo.PropertyName, GetPropertyTypeName(clazzPropInfo), clazzPropInfo.TypeInfo.Occurence.IsArray);
        }

        public CodeMemberField GetPrivateField(string propertyName, string propertyType)
        {
            return GetPrivateField(propertyName, propertyType,false);
        }

        CodeMemberField GetPrivateField(string propertyName, string propertyType,bool isArray)
        {
            CodeMemberField arrayField = new CodeMemberField();
            arrayField.Name = GetPrivateFieldName(propertyName);
            arrayField.Attributes = MemberAttributes.Private;
            arrayField.Type = new CodeTypeReference(propertyType);

            // The initializer is `new T()` with the same type name, so T needs a parameterless
            // constructor; other fields keep their default value.
            if (isArray)
            {
                arrayField.InitExpression = new CodeObjectCreateExpression(propertyType);
            }

            return arrayField;
        }

        /// <summary>
        /// A system equivalent name, when set, wins over the schema type name. The instantiable
        /// flag is not read.
        /// </summary>
        public string GetPropertyTypeName(ClassPropertyInfo clazzPropInfo, bool instantiable)
        {
            if (clazzPropInfo.TypeInfo.SystemEquivalentFullTypeName != null)
                    return clazzPropInfo.TypeInfo.SystemEquivalentFullTypeName;

            return clazzPropInfo.TypeInfo.FullTypeName;
        }

        public string GetPropertyTypeName(ClassPropertyInfo clazzPropInfo)
        {
            return GetPropertyTypeName(clazzPropInfo, true);
        }

        public string GetPrivateFieldName(string propertyName)
        {
            // Two underscores are prefixed to the result of StringUtils.LowerFirstCharacter; all
            // generated field references go through this method.
            return "__" + StringUtils.LowerFirstCharacter(propertyName);
        }

        internal string GetPrivateFieldName(ClassPropertyInfo info)
        {
            return GetPrivateFieldName(info.PropertyName);
        }
    }
}
