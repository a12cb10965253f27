/*
 * Generates one handler interface per operation for the service side. BuildCodeObject names the
 * interface after the operation with "ServiceHandler" appended. It makes the interface extend the
 * generic IXteeServiceHandler, written as a text type reference. Build returns what the base
 * class's BuildCodeObjects produces.
 */
using System.CodeDom;
using System.Collections.Generic;

using Microsoft.CSharp;
using Xtee.Core;
using Xtee.Core.Services.Description;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.DeclarationBuilders
{
    internal class ServiceEndPointDeclarationBuilder:ListBasedCodeTypeDeclarationBuilder 
    {

        public ServiceEndPointDeclarationBuilder(Description description) : base(description)
        {
        }

      
        public override CodeObject BuildCodeObject(
            string operationName,
            SchemaObjectClassInfo input,
            SchemaObjectClassInfo inputHeader,
            SchemaObjectClassInfo output,
            SchemaObjectClassInfo outputHeader)
        {
            var clazz = new CodeTypeDeclaration();
            clazz.Name = operationName + "ServiceHandler";
            clazz.IsInterface = true;

            // The type arguments are the input, input header and output global names, in that
            // order, and the leading global:: makes the generated code resolve the base type from
            // the root namespace.
            string xteeServiceHandlerDeclaration = "global::Xtee.Core.Adapter.IXteeServiceHandler<" +
                                                input.NameInfo.GlobalName + "," +
                                                inputHeader.NameInfo.GlobalName + "," +
                                                output.NameInfo.GlobalName + ">";


            clazz.BaseTypes.Add(xteeServiceHandlerDeclaration);

            return clazz;
        }

        public override IEnumerable<CodeTypeDeclaration> Build()
        {
            return BuildCodeObjects<CodeTypeDeclaration>();
        }
    }
}
