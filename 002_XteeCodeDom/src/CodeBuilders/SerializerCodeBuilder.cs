/*
 * Produces the CodeDom pieces that let a generated serializer hold the object it serializes in a
 * protected member named "clazz". A root serializer stores the constructor argument in its own
 * field. A derived serializer instead hands the argument to its base constructor. It then hides
 * the inherited field with a same-named property that casts it to the more specific class.
 */
using System;
using System.CodeDom;

namespace Xtee.CodeDom.CodeBuilders
{
    public class SerializerCodeBuilder
    {
        public CodeConstructor GetSerializerConstructor(string className)
        {
            return GetSerializerConstructor(className, false);
        }

        /// <summary>
        /// The constructor parameter is always named "clazz", and the snippet expressions below
        /// refer to it by that exact text, so the two must match.
        /// </summary>
        public CodeConstructor GetSerializerConstructor(string className, bool hasBase)
        {
            var serializerCtor = new CodeConstructor();
            serializerCtor.Attributes = MemberAttributes.Public;
            serializerCtor.Parameters.Add(new CodeParameterDeclarationExpression(className, "clazz"));
            if (!hasBase)
            {
                serializerCtor.Statements.Add(new CodeAssignStatement(
                                                  new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "clazz"),
                                                  new CodeSnippetExpression("clazz")));
            }
            else
            {
                // When hasBase is true, no field is assigned here, because the base serializer's
                // constructor is expected to store the value in its protected "clazz" field.
                serializerCtor.BaseConstructorArgs.Add(new CodeSnippetExpression("clazz"));
            }
            return serializerCtor;
        }

        public CodeMemberField GetSerializedClassField(string className)
        {
            var classField = new CodeMemberField(className, "clazz");
            // The field is protected (Family) so that derived serializers can reach it through
            // base.clazz.
            classField.Attributes = MemberAttributes.Family;
            return classField;
        }

        public CodeMemberProperty GetSerializedClassOverrideProperty(string className)
        {
            var serializedClassOverrideProperty = new CodeMemberProperty();
            serializedClassOverrideProperty.Name = "clazz";
            // New combined with Final hides the inherited "clazz" member without overriding it.
            // The property has only a getter, which casts base.clazz to className, giving a
            // derived serializer a typed view of the same object.
            serializedClassOverrideProperty.Attributes = MemberAttributes.Family | MemberAttributes.New | MemberAttributes.Final;
            serializedClassOverrideProperty.GetStatements.Add(new CodeMethodReturnStatement(
                                                                    new CodeCastExpression(className,
                                                                                           new CodeFieldReferenceExpression(
                                                                                               new CodeBaseReferenceExpression(),
                                                                                               "clazz"))));
            serializedClassOverrideProperty.Type = new CodeTypeReference(className);
            return serializedClassOverrideProperty;
        }
    }
}
