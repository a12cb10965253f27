/*
 * Generates reader and writer statements for a property, or list item, whose type is built in.
 * File-typed values, a FileInfo or a list of them matched by type name, are exchanged as multipart
 * attachments through MultipartSoapUtils. Other values write a type attribute and then their
 * string form, and they are read back through the base create-type invocation. On reading, a list
 * property gets each value appended with Add, while a single property is assigned. On writing, the
 * value is either written directly or wrapped in the base nillability condition, depending on
 * nillability, string type and MinOccurs.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core;
using Xtee.Core.Utils;
using Xtee.CodeDom.ClassBuilder;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.Generator
{
    internal class BuiltinTypeGenerator : BaseTypeGenerator
    {
        public BuiltinTypeGenerator(ClassPropertyInfo clazz) : base(clazz)
		{

        }

        public override CodeStatement[] GetValueWriteStatements()
        {
            List<CodeStatement> write = new List<CodeStatement>();
            CodeSnippetExpression elementAccessExpressionStatement = GetElementAccessExpressionStatement();
            // Attachments skip the type attribute and pass the element name and the Writer to
            // WriteAttachment instead.
            if (IsTypeFileInfo())
            {
                CodeMethodInvokeExpression writeAttachment = new CodeMethodInvokeExpression(new CodeSnippetExpression("global::" + typeof(MultipartSoapUtils).FullName),
                    "WriteAttachment", elementAccessExpressionStatement, new CodeSnippetQuotedExpression(GetElementName()), new CodeSnippetExpression("Writer"));
                write.Add(new CodeExpressionStatement(writeAttachment));
            }
            else
            {
                write.Add(GetWriteTypeAttributeStatement(false));
                CodeMethodInvokeExpression createTypeInvocationToString;
                // For lists the runtime type comes from the item type info, because the property's
                // own type is the collection.
                if (!IsArray)
                    createTypeInvocationToString = GetCreateTypeInvocationToString(PropertyInfo.TypeInfo.RuntimeType, GetFullTypeName(), elementAccessExpressionStatement);
                else
                {
                    createTypeInvocationToString = GetCreateTypeInvocationToString(PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.RuntimeType, GetFullTypeName(), elementAccessExpressionStatement);
                }
                CodeMethodInvokeExpression writeString = GetWriteString(createTypeInvocationToString);
                write.Add(new CodeExpressionStatement(writeString));
            }
            return write.ToArray();
        }

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            List<CodeStatement> statements = new List<CodeStatement>();

            CodeStatement assignmentStatement;
            CodeExpression createTypeInv;
            // The attachment read passes the element name and the Reader; other types build the
            // value from the full type name and element name.
            if (IsTypeFileInfo())
                createTypeInv = new CodeMethodInvokeExpression(new CodeSnippetExpression("global::" + typeof(MultipartSoapUtils).FullName), "ReadAttachment",
                                                               new CodeSnippetQuotedExpression(GetElementName()), new CodeSnippetExpression("Reader"));
            else createTypeInv = GetCreateTypeInvocationValue(GetFullTypeName(), GetElementName());
            
            // A list property appends each read value via `clazz.<Property>.Add(...)`, so the list
            // must already exist, while a single value is assigned to the element access
            // expression.
            if (IsArray)
            {
                assignmentStatement = new CodeExpressionStatement(
                    new CodeMethodInvokeExpression(new CodeSnippetExpression("clazz." + PropertyInfo.PropertyName),
                        "Add", createTypeInv));
            }
            else
            {
                assignmentStatement = new CodeAssignStatement(
                    GetElementAccessExpressionStatement(),
                    createTypeInv);
            }
            statements.AddRange(GetElementReadConditionBlock(particleType, new List<CodeStatement>() { assignmentStatement }, IsArray));
            return statements;
        }

        bool IsTypeFileInfo()
        {
            // Compares full type names as strings, so only the exact text of FileInfo or
            // `System.Collections.Generic.List<System.IO.FileInfo>` matches.
            return PropertyInfo.TypeInfo.FullTypeName == typeof(System.IO.FileInfo).FullName || PropertyInfo.TypeInfo.FullTypeName == "System.Collections.Generic.List<" + typeof(System.IO.FileInfo).FullName + ">";
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            var typeInfo = PropertyInfo.TypeInfo;
            if (IsArray)
                typeInfo = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo;

            List<CodeStatement> statements = new List<CodeStatement>();


            // A non-nillable, non-string value is written unconditionally. Otherwise MinOccurs 0
            // writes directly and any other MinOccurs goes through the nillability condition.
            if (!IsNillable() && typeInfo.RuntimeType.Name != "String")
                statements.AddRange(GetValueWriteStatements());
            else
            {
                if (typeInfo.Occurence.MinOccurs == 0)
                    statements.AddRange(GetValueWriteStatements());
                else
                    statements.Add(GetNillabilityCondition(GetValueWriteStatements()));
            }

            return statements;
        }
    }
}
