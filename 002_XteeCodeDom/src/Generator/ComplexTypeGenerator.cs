/*
 * Generates reader and writer statements for a property, or list item, whose type is a generated
 * class with its own serializer. Writing sets up the type-map writer, writes a type attribute,
 * then calls the nested serializer's write on the value. Reading sets up the type-map reader and
 * constructs the entity, then calls the nested serializer's read inside the empty-element check.
 * For a single value the new instance is assigned to the property. For a list it goes into a local
 * named item, which is added to the list before its content is read.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core;
using Xtee.CodeDom.ClassBuilder;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.Generator
{
	public class ComplexTypeGenerator : BaseTypeGenerator
    {
        public ComplexTypeGenerator(ClassPropertyInfo element):base(element)
		{

        }

        public override CodeStatement[] GetValueWriteStatements()
        {
            // Order matters: the type-map writer assignment comes before the type attribute and
            // the nested serializer write that follow it.
            return new List<CodeStatement>() { GetTypeMapItemWriterAssignmentStatement(), GetWriteTypeAttributeStatement(true),
                new CodeExpressionStatement(GetGetSerializerWrite(GetElementAccessExpressionStatement(), this.PropertyInfo))}.ToArray() ;
        }

        CodeStatement[] GetComplexTypeReadStatements()
        {
            List<CodeStatement> statements = new List<CodeStatement>();
            if (!IsArray)
            {
                CodeExpressionStatement complexMethodCall = new CodeExpressionStatement(GetGetSerializerRead(GetElementAccessExpressionStatement(), this.PropertyInfo));
                statements.Add(complexMethodCall);
                return statements.ToArray();
            }
            else
            {
                // "item" must match the local declared in GetTypeReadStatements; the nested read
                // fills that instance.
                CodeSnippetExpression item = new CodeSnippetExpression("item");

                statements.Add(new CodeExpressionStatement(GetGetSerializerRead(item, PropertyInfo)));
                return statements.ToArray();
            }
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            decimal minOccurs = PropertyInfo.TypeInfo.Occurence.MinOccurs;

            // For lists the item's MinOccurs decides whether the nillability condition is used,
            // not the container's.
            if (IsArray)
                minOccurs=PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs;

            List<CodeStatement> statements = new List<CodeStatement>();
            
            // MinOccurs 0 writes unconditionally; any other value wraps the writes in the base
            // nillability condition.
            if (minOccurs == 0)
                statements.AddRange(GetValueWriteStatements());
            else
            {
                CodeConditionStatement complexCondition = GetNillabilityCondition(GetValueWriteStatements());
                statements.Add(complexCondition);
            }

            return statements;
            
        }

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            List<CodeStatement> set = new List<CodeStatement>();
            List<CodeStatement> conditionals = new List<CodeStatement>();

            CodeStatement createCustomClass = null;
            if (!IsArray)
            {
                createCustomClass = new CodeAssignStatement(this.GetElementAccessExpressionStatement(), CallEntityConstructor());
            }
            else
            {
                createCustomClass = new CodeExpressionStatement(new CodeMethodInvokeExpression(
                                                                    new CodeSnippetExpression("clazz." + PropertyInfo.PropertyName), "Add", new CodeSnippetExpression("item")));
            }

            conditionals.Add(GetTypeMapItemReaderAssignmentStatement());
            // The item local is declared before the Add statement that uses it. Because it is
            // added before being read, the list holds the same instance the nested read then
            // fills.
            if (IsArray)
                conditionals.Add(new CodeVariableDeclarationStatement(GetFullTypeName(), "item", CallEntityConstructor()));


            conditionals.Add(createCustomClass);
            // Content reading sits inside the empty-element check, after the instance is created,
            // so an empty element still leaves a constructed object behind.
            conditionals.AddRange(GetEmptyCheckCondition(GetComplexTypeReadStatements()));
            set.AddRange(GetElementReadConditionBlock(particleType, conditionals, this.IsArray));
            return set;
        }
    }
}
