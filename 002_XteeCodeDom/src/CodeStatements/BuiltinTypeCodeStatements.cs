/*
 * Generates CodeDom statements that write and read a single property holding a built-in value or a
 * file attachment. On the write side, GetTypeContentWriteStatement decides whether to wrap the
 * statements from GetValueWriteStatements in a nillability condition. Those statements either call
 * a MultipartSoapUtils attachment writer or convert the value to a string and write it. On the
 * read side, GetTypeReadStatements builds an attachment read or a type-conversion expression. It
 * then assigns that expression to the property, or Adds it to the list for arrays, inside an
 * element read condition block.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;

namespace Xtee.CodeDom.CodeStatements
{
    /// <summary>
    /// Emits read and write statements for a property whose type is a built-in value or a binary
    /// file attachment; attachments are recognised by a non-null AttachmentInfo on the element (on
    /// the item element for an array).
    /// </summary>
    internal class BuiltinTypeCodeStatements : CodeStatementsBase
    {
        public BuiltinTypeCodeStatements(InfoBase clazz)
            : base(clazz)
        {

        }

        /// <summary>
        /// The target type is written with a global:: prefix so the generated call still resolves
        /// if a nearer namespace in the generated code has the same name.
        /// </summary>
        private CodeExpressionStatement GetWriteAttachmentStatement(string methodName, List<CodeExpression> methodParams)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(
                new CodeSnippetExpression("global::" + typeof(MultipartSoapUtils).FullName), methodName, methodParams.ToArray()));
        }



        public override CodeStatement[] GetValueWriteStatements()
        {
            var statements = new List<CodeStatement>();

            // This one access expression is both the value argument for attachment writers and the
            // input to string conversion.
            CodeSnippetExpression propertyExpr = GetElementAccessExpressionStatement();

            if (IsTypeFileInfo())
            {
                var swaRefAttachmentInfo = AttachmentInfo as SwaRefAttachmentInfo;
                var mtomAttachmentInfo = AttachmentInfo as MtomAttachmentInfo;

                // The argument order is value, quoted element name, Writer; the MTOM branch
                // appends the expected content type as a fourth argument.
                var writeAttachmentParameters = new List<CodeExpression>()
                {
                    propertyExpr,
                    new CodeSnippetQuotedExpression(GetElementName()),
                    new CodeSnippetExpression("Writer")
                };

                // Only SwaRef and MTOM attachment infos are handled; any other subtype throws
                // NotImplementedException while the code is being generated, not at run time.
                if (swaRefAttachmentInfo != null)
                {
                    statements.Add(GetWriteAttachmentStatement("WriteSwaRefAttachment", writeAttachmentParameters));
                }
                else if (mtomAttachmentInfo != null)
                {
                    // The content type is inlined as a string literal in the generated call, so it
                    // is fixed at generation time.
                    writeAttachmentParameters.Add(new CodeSnippetExpression(string.Format("\"{0}\"", mtomAttachmentInfo.ExpectedContentType)));
                    statements.Add(GetWriteAttachmentStatement("WriteMtomAttachment", writeAttachmentParameters));
                }
                else
                    throw new NotImplementedException(AttachmentInfo.GetType().ToString());
            }
            else 
            {
                CodeMethodInvokeExpression toStringMethodExpression = null;

                // For arrays, the runtime type comes from the item element rather than the
                // property, because the property type is the collection.
                if (!IsArray)
                    toStringMethodExpression = GetCreateTypeInvocationToString(PropertyInfo.TypeInfo.RuntimeType, GetFullTypeName(), propertyExpr);
                else
                {
                    toStringMethodExpression = GetCreateTypeInvocationToString(ElementPropertyInfo.ArrayItemElementInfo.TypeInfo.RuntimeType, GetFullTypeName(), propertyExpr);
                }

                // The string produced by the conversion call is what GetWriteString emits; this is
                // the only statement added in the non-attachment branch.
                CodeMethodInvokeExpression writeString = GetWriteString(toStringMethodExpression);

                
                statements.Add(new CodeExpressionStatement(writeString));
            }

            return statements.ToArray();
        }

        /// <summary>
        /// This mirrors the write helper but returns a bare expression, because the caller must
        /// decide between assigning it and passing it to Add.
        /// </summary>
        private CodeMethodInvokeExpression GetReadAttachmentExpression(string methodName, List<CodeExpression> methodParams)
        {
            return new CodeMethodInvokeExpression(
                new CodeSnippetExpression("global::" + typeof(MultipartSoapUtils).FullName), methodName, methodParams.ToArray());
        }

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            var statements = new List<CodeStatement>();

            CodeStatement assignment = null;
            CodeExpression expression = null;

            if (IsTypeFileInfo())
            {
                // Attachment reads take the quoted element name and Reader but no value argument;
                // the MTOM branch adds the expected content type after these two.
                var methodParams = new List<CodeExpression>()
                {
                    new CodeSnippetQuotedExpression(GetElementName()),
                    new CodeSnippetExpression("Reader")
                };

                var swaRefAttachmentInfo = AttachmentInfo as SwaRefAttachmentInfo;
                var mtomAttachmentInfo = AttachmentInfo as MtomAttachmentInfo;


                if (swaRefAttachmentInfo != null)
                {
                    expression = GetReadAttachmentExpression("ReadSwaRefAttachment", methodParams);
                }
                else if (mtomAttachmentInfo != null)
                {
                    methodParams.Add(new CodeSnippetExpression(string.Format("\"{0}\"", mtomAttachmentInfo.ExpectedContentType)));

                    expression = GetReadAttachmentExpression("ReadMtomAttachment", methodParams);
                }
                else
                    throw new NotImplementedException(AttachmentInfo.GetType().ToString());
            }
            else
                expression = GetCreateTypeInvocationValue(GetFullTypeName(), GetElementName(), IsArray);


            // Arrays get each read value appended to the clazz.<Name> collection, while scalars
            // get a direct assignment to the property.
            if (IsArray)
            {
                assignment = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("clazz." + PropertyInfo.Name),
                  "Add",
                  expression));
            }
            else
            {
                assignment = new CodeAssignStatement(
                GetElementAccessExpressionStatement(),
                expression);
            }

            // The single assignment is wrapped by GetElementReadConditionBlock, which receives the
            // particle type and the array flag unchanged.
            statements.AddRange(GetElementReadConditionBlock(particleType, new List<CodeStatement>() { assignment }, IsArray));
            return statements;

        }

        private bool IsTypeFileInfo()
        {
            return AttachmentInfo != null;
        }

        private AttachmentInfo AttachmentInfo
        {
            // The null-conditional makes AttachmentInfo null when the chosen element info is null,
            // so such a property falls into the non-attachment branches.
            get { return (IsArray ? ElementPropertyInfo.ArrayItemElementInfo : ElementPropertyInfo)?.AttachmentInfo; }
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            TypeInfo currentTypeInfo = PropertyInfo.TypeInfo;
            if (IsArray)
                currentTypeInfo = ElementPropertyInfo.ArrayItemElementInfo.TypeInfo;

            List<CodeStatement> codeStatements = new List<CodeStatement>();

            // Non-nillable values whose runtime type name is not "String" are written
            // unconditionally. For example, a nillable int with MinOccurs 1 is wrapped in
            // GetNillabilityCondition, and the same int with MinOccurs 0 is written
            // unconditionally.
            if (!IsNillable() && currentTypeInfo.RuntimeType.Name != "String")
                codeStatements.AddRange(GetValueWriteStatements());
            else
            {
                // For arrays, the occurrence limits come from the item element, because the check
                // applies to each written item.
                decimal minOccurs = IsArray ? ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs : ElementPropertyInfo.OccurenceInfo.MinOccurs;
                if (minOccurs == 0)
                    codeStatements.AddRange(GetValueWriteStatements());
                else
                    codeStatements.Add(GetNillabilityCondition(GetValueWriteStatements()));
            }


            return codeStatements;


        }
       


    }
}
