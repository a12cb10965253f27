/*
 * Generates the XteeOperationMetainfoList class, a List<OperationInfo> that also implements
 * IXteeOperationMetainfoList and has a Namespace property. Its public constructor first stores the
 * port's target namespace. It then adds one OperationInfo per operation, each naming the operation
 * and the types of its input, output and headers. The per-operation Add statements come from the
 * base class's BuildCodeObjects, which calls BuildCodeObject below.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core;
using Xtee.Core.Services.Description;
using Xtee.CodeDom.CodeStatements;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.DeclarationBuilders
{
    public class OperationMetainfoListDeclarationBuilder : ListBasedCodeTypeDeclarationBuilder
    {
        /// <summary>
        /// Shared by Build, which puts the property on the class, and by BuildNameSpaceAssign,
        /// which writes the property's backing field through FieldName.
        /// </summary>
        private PropertyMember namespaceProperty = new PropertyMember("Namespace", typeof(string));

        public OperationMetainfoListDeclarationBuilder(Description description) : base(description)
        {
        }

        public override IEnumerable<CodeTypeDeclaration> Build()
        {
            // Build is an iterator, so nothing is built until the result is enumerated; it yields
            // a single declaration.
            yield return new CodeTypeDeclaration("XteeOperationMetainfoList")
                               {
                                   BaseTypes =
                                       {
                                          typeof (List<OperationInfo>),
                                          typeof (IXteeOperationMetainfoList)
                                       },

                               }
                       .With(namespaceProperty)
                       .WithMember(BuildConstructor());

        }

        private CodeConstructor BuildConstructor()
        {
            // This cast holds because BuildCodeObject returns a CodeExpressionStatement for every
            // operation.
            var statements = BuildCodeObjects<CodeExpressionStatement>();
            var ctor = new CodeConstructor
                           {
                               Name = "XteeOperationMetainfoList",
                               Attributes = MemberAttributes.Public
                           };
            ctor.Statements.Add(BuildNameSpaceAssign());
            ctor.Statements.AddRange(statements.ToArray());

            return ctor;
        }

        private CodeAssignStatement BuildNameSpaceAssign()
        {
            return new CodeAssignStatement(
                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), namespaceProperty.FieldName),
                new CodeSnippetQuotedExpression(StringUtils.ToCodeNamespace(new System.Xml.XmlQualifiedName(string.Empty, description.Port.TargetNamespace.Namespace))));
        }

        public override CodeObject BuildCodeObject(string operationName, Xtee.CodeDom.MetaInfo.SchemaObjectClassInfo input, Xtee.CodeDom.MetaInfo.SchemaObjectClassInfo inputHeader, Xtee.CodeDom.MetaInfo.SchemaObjectClassInfo output, Xtee.CodeDom.MetaInfo.SchemaObjectClassInfo outputHeader)
        {
            // The OperationInfo arguments go in the order name, input, output, input header,
            // output header, which differs from this method's parameter order.
            var operationInfo = new CodeObjectCreateExpression(typeof(OperationInfo)
                , new CodeSnippetQuotedExpression(operationName)
                , GetTypeOf(input.NameInfo.GlobalName)
                , GetTypeOf(output.NameInfo.GlobalName)
                , GetTypeOf(inputHeader.NameInfo.GlobalName)
                , GetTypeOf(outputHeader.NameInfo.GlobalName));

            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "Add", operationInfo));
        }

        private CodeSnippetExpression GetTypeOf(string type)
        {
            // The type name is pasted in verbatim, so "global::A.B" becomes the snippet
            // typeof(global::A.B).
            return new CodeSnippetExpression(string.Format("typeof({0})", type));
        }
    }
}
