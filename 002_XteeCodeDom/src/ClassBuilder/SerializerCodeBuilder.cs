/*
 * Builds the CodeDOM members that let a generated serializer hold the object it serializes under
 * the name clazz. These are a public constructor taking that object, a protected field storing it,
 * and a protected property that hides an inherited clazz and casts it to a derived class type. A
 * serializer without a base assigns the field in its constructor. One with a base forwards the
 * argument to the base constructor and can add the override property to see the inherited field as
 * its own class type.
 */
using System.CodeDom;
using Xtee.Core;
using System;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.ClassBuilder
{
    public class SerializerCodeBuilder
    {
        public CodeConstructor GetSerializerConstructor(string className)
        {
            return GetSerializerConstructor(className, false);
        }

        public CodeConstructor GetSerializerConstructor(string className,bool hasBase)
        {
            CodeConstructor constructor = new CodeConstructor();

            constructor.Attributes = MemberAttributes.Public;

            constructor.Parameters.Add(new CodeParameterDeclarationExpression(className,
                "clazz"));

            // Without a base, the constructor emits `this.clazz = clazz;`. With a base, it emits
            // `: base(clazz)` and assigns nothing itself.
            if (!hasBase)
            {
                constructor.Statements.Add(new CodeAssignStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "clazz"),
                    new CodeSnippetExpression("clazz")));
            }
            else
            {
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("clazz"));
            }

            return constructor;
        }

        public CodeMemberField GetSerializedClassField(string className)
        {
            CodeMemberField objectProperty = new CodeMemberField(className, "clazz");

            // Family makes the field protected, so derived serializers can reach it through
            // base.clazz.
            objectProperty.Attributes = MemberAttributes.Family;

            return objectProperty;
        }

        public CodeMemberProperty GetSerializedClassOverrideProperty(string className)
        {
            // New|Final hides the inherited member without making it virtual; the getter returns
            // `(className)base.clazz`, so it has no setter.
            return new CodeMemberProperty()
            {
                Name = "clazz",
                Attributes = MemberAttributes.Family | MemberAttributes.New | MemberAttributes.Final,
                GetStatements = {
                    new CodeMethodReturnStatement(
                        new CodeCastExpression(
                            className,
                                  new CodeFieldReferenceExpression(new CodeBaseReferenceExpression(), "clazz"))) },
                Type = new CodeTypeReference(className)
            };
        }
    }
}
