/*
 * Generates a CodeDom class named XteeOperationMetainfoList that derives from List<OperationInfo>
 * and implements IXteeOperationMetainfoList. Build declares a Namespace field and property plus a
 * constructor. BuildConstructor calls the inherited BuildObjects, which calls back BuildObject
 * once per operation of the port type. Each call yields one Add statement. The port type, service
 * and namespace passed to this builder's constructor are read only while these methods run.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using Xtee.Core;
using Xtee.CodeDom.Generator;

namespace Xtee.CodeDom.ClassBuilder
{
    public class OperationMetainfoListBuilder : BuilderBase
    {
        private readonly XmlQualifiedName portType;
        private readonly ServiceDescription service;
        private readonly string namespaze;

        public OperationMetainfoListBuilder(XmlQualifiedName portType, ServiceDescription service, string namespaze)
        {
            this.portType = portType;
            this.service = service;
            this.namespaze = namespaze;
        }

        public CodeTypeDeclaration Build()

        {
            // The class name is fixed, and BuildConstructor uses the same name for the
            // constructor, so both must change together.
            return new CodeTypeDeclaration("XteeOperationMetainfoList")
                             {
                                 BaseTypes =
                                     {
                                         typeof(List<OperationInfo>),
                                         typeof(IXteeOperationMetainfoList)
                                     },
                                 Members =
                                     {
                                         new PropertyBuilder().GetPrivateField("Namespace", typeof (String).FullName),
                                         new PropertyBuilder().GetProperty("Namespace", typeof (String).FullName),
                                         BuildConstructor()
                                     }
                             };
        }

        private CodeConstructor BuildConstructor()
        {
            // The statements come back in port-type operation order, which becomes the order of
            // items in the generated list.
            List<CodeExpressionStatement> objectList = BuildObjects<CodeExpressionStatement>(portType, service);

            var ctor = new CodeConstructor
                           {
                               Name = "XteeOperationMetainfoList",
                               Attributes = MemberAttributes.Public
                           };
            // The namespace assignment goes first, so the field is set before any Add runs in the
            // generated constructor.
            ctor.Statements.Add(BuildNameSpaceAssign());
            ctor.Statements.AddRange(objectList.ToArray());
            return ctor;
        }

        private CodeAssignStatement BuildNameSpaceAssign()
        {
            // The field name comes from the same PropertyBuilder naming used for the field
            // declared in Build, keeping the assignment pointing at that field.
            var field = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), new PropertyBuilder().GetPrivateFieldName("Namespace"));
            return new CodeAssignStatement(field, new CodeSnippetQuotedExpression(namespaze));
        }

        /// <summary>
        /// Produces the generated statement this.Add(new OperationInfo(...)) with the operation
        /// name, typeof(input class) and typeof(output class). For example, for operation "foo"
        /// with classes A and B, the emitted call passes "foo", typeof(A) and typeof(B).
        /// </summary>
        public override CodeObject BuildObject(string operationName, string inputMessageClassName,
                                               string outputMessageClassName)
        {
            Type type = typeof(OperationInfo);
            var expression = new CodeObjectCreateExpression(type,
                                                            new CodeSnippetQuotedExpression(operationName), 
                                                            GetTypeOf(inputMessageClassName), 
                                                            GetTypeOf(outputMessageClassName));

            var thisExp = new CodeThisReferenceExpression();
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(thisExp, "Add", expression));
        }

        /// <summary>
        /// The class names are only known as strings, so typeof is emitted as raw snippet text. The
        /// name is inserted verbatim and must be valid C# type syntax.
        /// </summary>
        private CodeSnippetExpression GetTypeOf(string type)
        {
            return new CodeSnippetExpression(String.Format("typeof({0})", type));
        }
    }
}
