/*
 * Describes a public property and, when it has a setter, a backing field, and adds both to a
 * CodeDOM type declaration. Without custom statements the property gets a getter that returns the
 * field and a setter that assigns value to it. When custom statements are given, they are used
 * instead. The field is named with an underscore before StringUtils.LowerFirstCharacter of the
 * property name, and WithFieldInitialization can give it a string initial value.
 */
using System;
using System.CodeDom;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.DeclarationBuilders
{
    public class PropertyMember : ICanAddToCodeDeclaration
    {
        private readonly string _name;
        private readonly Type _type;
        private readonly CodeStatementCollection _getStatements;
        private readonly CodeStatementCollection _setStatements;
        private CodePrimitiveExpression _initExpression;

        public PropertyMember(string name, Type type, CodeStatementCollection getStatements = null, CodeStatementCollection setStatements = null)
        {
            _name = name;
            _type = type;
            _getStatements = getStatements;
            _setStatements = setStatements;
        }

        /// <summary>
        /// Callers use this to reference the backing field in generated statements, as the
        /// operation list constructor does for Namespace.
        /// </summary>
        public string FieldName
        {
            get { return GetFieldName(); }
        }

        private string GetFieldName()
        {
            return string.Format("_{0}", StringUtils.LowerFirstCharacter(_name));
        }

        private CodeTypeMember BuildProperty()
        {
            var property = new CodeMemberProperty {Name = _name, Type = new CodeTypeReference(_type.FullName), Attributes = MemberAttributes.Public };
            var fieldName = GetFieldName();

            // Supplying either collection replaces both default accessors, so get statements alone
            // give a get-only property.
            if(_getStatements != null || _setStatements != null)
            {
                if(_getStatements != null)
                {
                    foreach (var statement in _getStatements)
                        property.GetStatements.Add(statement as CodeStatement);
                }

                if (_setStatements != null)
                {
                    foreach (var statement in _setStatements)
                        property.SetStatements.Add(statement as CodeStatement);
                }
            }
            else
            {
                property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName)));
                property.SetStatements.Add(new CodeAssignStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName),
                                           new CodePropertySetValueReferenceExpression()));
            }

            return property;
        }

        private CodeTypeMember BuildField()
        {
            var codeMemberField = new CodeMemberField(_type, GetFieldName());
            if(_initExpression != null)
            {
                codeMemberField.InitExpression = _initExpression;
            }
            return codeMemberField;
        }

        /// <summary>
        /// Returns this for chaining; it only takes effect if called before AddTo, which builds the
        /// field.
        /// </summary>
        public PropertyMember WithFieldInitialization(string value)
        {
            _initExpression = new CodePrimitiveExpression(value);
            return this;
        }

        public void AddTo(CodeTypeDeclaration codeTypeDeclaration)
        {
            // The field is added only when the property has set statements, so a custom get-only
            // property has no field; when it is added, it comes before the property in Members.
            var property = BuildProperty() as CodeMemberProperty;
            if(property.SetStatements != null && property.SetStatements.Count > 0)
                codeTypeDeclaration.Members.Add(BuildField());
            codeTypeDeclaration.Members.Add(property);
        }
    }
}
