/*
 * Generates reader and writer statements for a list-valued property, handling the container while
 * a per-item generator handles each element. The item generator is chosen from the item type info:
 * built-in first, then user-defined, else complex. Reading emits a collection initialization and a
 * loop that consumes consecutive item elements, then a minimum-count check. Unless the occurrence
 * is the special case, this is wrapped in the base element and empty-element conditions. Writing
 * emits SOAP-encoding array attributes (except in the special case), then a minimum-count check,
 * then a counted loop over the items.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core;
using Xtee.CodeDom.ClassBuilder;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.Generator
{
    class ArrayTypeGenerator : BaseTypeGenerator
    {
        public  ArrayTypeGenerator(ClassPropertyInfo classPropertyInfo) : base (classPropertyInfo)
        {

        }

        /// <summary>
        /// The container generator reports false here; this value is what GetWriterLoop passes to
        /// GetElementAccessExpression.
        /// </summary>
        protected override bool IsArray
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the per-item write statements; the chosen generator is given this list property's
        /// info, not the item's own.
        /// </summary>
        List<CodeStatement> GetArrayItemTypeWriteStatements()
        {
            List<CodeStatement> result=new List<CodeStatement>();
            TypeInfo arrayTypeInfo=PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo;

            BaseTypeGenerator generator = null;

            // The two later branches test IsUserDefined both ways, so every non-built-in item type
            // gets a generator.
            if (arrayTypeInfo.IsBuiltIn())
                generator = new BuiltinTypeGenerator(this.PropertyInfo);
            else if (!arrayTypeInfo.IsBuiltIn() && arrayTypeInfo.IsUserDefined)
                generator = new UserdefinedTypeGenerator(this.PropertyInfo);
            else if (!arrayTypeInfo.IsUserDefined)
                generator = new ComplexTypeGenerator(this.PropertyInfo);

            if (generator == null)
                throw new NotSupportedException("Code generation for type :" + PropertyInfo.TypeInfo.FullTypeName + " aint available!");

            result.AddRange(generator.GetWriteStatements(true));

            return result;
        }

        /// <summary>
        /// Mirrors GetArrayItemTypeWriteStatements with the same generator choice, producing read
        /// statements for one item.
        /// </summary>
        List<CodeStatement> GetItemContentReadStatements(ParticleType particle)
        {
            List<CodeStatement> result = new List<CodeStatement>();
            TypeInfo arrayTypeInfo = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo;

            BaseTypeGenerator generator = null;
            if (arrayTypeInfo.IsBuiltIn())
                generator = new BuiltinTypeGenerator(this.PropertyInfo);
            else if (!arrayTypeInfo.IsBuiltIn() && arrayTypeInfo.IsUserDefined)
                generator = new UserdefinedTypeGenerator(this.PropertyInfo);
            else if (!arrayTypeInfo.IsUserDefined)
                generator = new ComplexTypeGenerator(this.PropertyInfo);

            if (generator == null)
                throw new NotSupportedException("Code generation for type :" + PropertyInfo.TypeInfo.FullTypeName + " aint available!");

            result.AddRange(generator.GetReadStatements(particle));

            return result;
        }

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            List<CodeStatement> reading = new List<CodeStatement>();
            List<CodeStatement> conditional = new List<CodeStatement>();

            // Item read statements are built once, before the branch, and placed inside the reader
            // loop either way.
            List<CodeStatement> itemReading 
                = GetItemContentReadStatements(particleType);

            // In the special case the collection is created and the loop runs with no wrapper
            // element condition or empty check around it.
            if (PropertyInfo.TypeInfo.Occurence.IsSpecialCase)
            {
                reading.Add(GetArrayInitialization());
                reading.AddRange(GetReaderLoop(itemReading));
                return reading;
            }
            else
            {
                // Otherwise the collection is created only inside the wrapper element's read
                // block, and the loop only runs when the empty check passes.
                conditional.Add(GetArrayInitialization());
                conditional.AddRange(GetEmptyCheckCondition(GetReaderLoop(itemReading).ToArray()));
                reading.AddRange(GetElementReadConditionBlock(particleType, conditional, false).ToArray());
            }

            return reading;
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            List<CodeStatement> result = new List<CodeStatement>();
            // An optional container (MinOccurs 0) or the special case writes its content directly.
            // A required one wraps it in the base nillability condition.
            if (PropertyInfo.TypeInfo.Occurence.MinOccurs==0 || PropertyInfo.TypeInfo.Occurence.IsSpecialCase)
                result.AddRange(GetArrayContentStatements());
            else
            {
                        result.Add(GetNillabilityCondition(GetArrayContentStatements().ToArray()));
            }
            return result;
        }

        List<CodeStatement> GetArrayContentStatements()
        {
            bool isAnyTypeArray = PropertyInfo.TypeInfo.Occurence.IsSpecialCase;
            List<CodeStatement> writing = new List<CodeStatement>();

            // The SOAP-encoding array attributes are written only for the non-special case.
            if (!isAnyTypeArray)
                writing.AddRange(GetWriteArrayAttributes());

            // Item MinOccurs 0 guards each item write with a not-null test. MinOccurs 1 writes
            // unguarded. Any other value, for example 2, throws NotImplementedException at
            // generation time.
            if (PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs == 0)
            {
                    List<CodeStatement> statements = new List<CodeStatement>();
                    statements.Add(new CodeConditionStatement(GetElementNotEqualsNull(true),
                           GetArrayItemTypeWriteStatements().ToArray()));
                    writing.AddRange(GetWriterLoop(statements));
                return writing;
            }
            else if (PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs == 1)
            {
                writing.AddRange(GetWriterLoop(GetArrayItemTypeWriteStatements()));
                return writing;
            }
            else throw new NotImplementedException("Option not implemented!");
        }

        /// <summary>
        /// Emits `clazz.&lt;Property&gt; = new T();`, where T comes from PropertyBuilder so it
        /// matches the generated field's type.
        /// </summary>
        public CodeStatement GetArrayInitialization()
        {
            string type = new PropertyBuilder().GetPropertyTypeName(PropertyInfo);
            return new CodeAssignStatement(
                new CodeSnippetExpression("clazz." + PropertyInfo.PropertyName),
                new CodeObjectCreateExpression(type));
        }

        public List<CodeStatement> GetWriteArrayAttributes()
        {
            List<CodeStatement> statements = new List<CodeStatement>();
            // Writes a type attribute of "Array" in the SOAP encoding namespace, then an array
            // type attribute built from the item's qualified name and the runtime expression
            // `clazz.<Property>.Count`.
            statements.Add(GetWriteTypeAttribute("http://schemas.xmlsoap.org/soap/encoding/", "Array"));
            statements.Add(GetWriteArrayTypeAttribute(this.GetElementQualifiedName(true).Name,
                 this.GetElementQualifiedName(true).Namespace,
                 new CodeSnippetExpression("clazz." + PropertyInfo.PropertyName + ".Count")));
            return statements;
        }

        public List<CodeStatement> GetReaderLoop(List<CodeStatement> loopStatements)
        {
            decimal minOccurs = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs;
            List<CodeStatement> statements= new List<CodeStatement>();

            // Loop test: `reader.NodeType != EndElement && reader.LocalName == <item element
            // name>`. Reading stops at the container's end tag or at the first element with
            // another name.
            CodeBinaryOperatorExpression whileExpression =
                new CodeBinaryOperatorExpression(
                    new CodeBinaryOperatorExpression(
                        GetReaderProperty("NodeType"),
                        CodeBinaryOperatorType.IdentityInequality,
                        GetXmlNodeTypeProperty("EndElement")),
                    CodeBinaryOperatorType.BooleanAnd,
                    new CodeBinaryOperatorExpression(
                        GetReaderProperty("LocalName"),
                        CodeBinaryOperatorType.ValueEquality,
                        new CodePrimitiveExpression(GetElementName(true))));

            CodeIterationStatement loop = new CodeIterationStatement();
            // Empty init and increment snippets make the for loop act as a while loop. The item
            // read statements must move the reader forward, since the loop itself never does.
            loop.InitStatement = new CodeExpressionStatement(new CodeSnippetExpression(""));
            loop.TestExpression = whileExpression;
            loop.IncrementStatement = new CodeExpressionStatement(new CodeSnippetExpression(""));
            loop.Statements.AddRange(loopStatements.ToArray());
            statements.Add(loop);

            // After the loop, if item MinOccurs is above zero, emits a throw of
            // MinOccurrenceException when fewer items were read. For example, with MinOccurs 2 and
            // one item read, Count 1 < 2 throws.
            if (minOccurs > 0)
            {
                CodeBinaryOperatorExpression arrayCountExpression
                    = new CodeBinaryOperatorExpression(
                        new CodePropertyReferenceExpression(
                                new CodeVariableReferenceExpression("clazz." + PropertyInfo.PropertyName),
                                "Count"),
                        CodeBinaryOperatorType.LessThan,
                        new CodePrimitiveExpression( minOccurs));

                CodeConditionStatement throwCondition = new CodeConditionStatement(
                    arrayCountExpression,
                    new CodeThrowExceptionStatement(
                        new CodeObjectCreateExpression(
                            "global::" + typeof(Core.Exceptions.MinOccurrenceException),
                            new CodePrimitiveExpression(minOccurs), new CodePrimitiveExpression(GetElementName(true)))));

                statements.Add(throwCondition);
            }
            return statements;
        }

        public List<CodeStatement> GetWriterLoop(List<CodeStatement> loopstatements)
        {
            decimal minOccurs=PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs;

            List<CodeStatement> statements = new List<CodeStatement>();

            // Loop: `for (int x = 0; <access> != null && x < <access>.Count; x = x + 1)`. The null
            // test comes first, so with short-circuit && Count is never read on a null list.
            CodeBinaryOperatorExpression counterInequality =
                new CodeBinaryOperatorExpression
                (new CodeVariableReferenceExpression("x"),
                CodeBinaryOperatorType.LessThan,
                new CodeVariableReferenceExpression(GetElementAccessExpression(IsArray) + ".Count"));

            CodeBinaryOperatorExpression itemNotNull =
                new CodeBinaryOperatorExpression(
                    new CodeVariableReferenceExpression(GetElementAccessExpression(IsArray)),
                    CodeBinaryOperatorType.IdentityInequality,
                    new CodePrimitiveExpression(null));

            CodeBinaryOperatorExpression whileExpression 
                = new CodeBinaryOperatorExpression(itemNotNull,
                CodeBinaryOperatorType.BooleanAnd, counterInequality);

            CodeIterationStatement loop = new CodeIterationStatement(
                new CodeVariableDeclarationStatement(typeof(int), "x", new CodePrimitiveExpression(0)),
                whileExpression,
                new CodeAssignStatement(new CodeVariableReferenceExpression("x"),
                new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression("x"),
                CodeBinaryOperatorType.Add, new CodePrimitiveExpression(1))), loopstatements.ToArray());

            // With item MinOccurs above zero, a null list or one below the minimum throws before
            // the loop. For example, with MinOccurs 1 and a null list, it throws and writes no
            // items.
            if (minOccurs>0)
            {
                CodeBinaryOperatorExpression arrayCountNotNull 
                    = new CodeBinaryOperatorExpression(
                        new CodeVariableReferenceExpression("clazz." + PropertyInfo.PropertyName),
                        CodeBinaryOperatorType.IdentityEquality,
                        new CodePrimitiveExpression(null));

                CodeBinaryOperatorExpression arrayCountExpression
                    = new CodeBinaryOperatorExpression(
                        new CodePropertyReferenceExpression(
                                new CodeVariableReferenceExpression("clazz." + PropertyInfo.PropertyName), 
                                "Count"),
                        CodeBinaryOperatorType.LessThan,
                        new CodePrimitiveExpression(
                            minOccurs));

                CodeBinaryOperatorExpression conditionalExpression 
                    = new CodeBinaryOperatorExpression(
                        arrayCountNotNull,
                        CodeBinaryOperatorType.BooleanOr,
                        arrayCountExpression);

                CodeConditionStatement throwCondition = new CodeConditionStatement(
                    conditionalExpression,
                    new CodeThrowExceptionStatement(
                        new CodeObjectCreateExpression(
                            "global::" + typeof(Core.Exceptions.MinOccurrenceException),
                            new CodePrimitiveExpression(minOccurs), new CodePrimitiveExpression(GetElementName(true)))));

                statements.Add(throwCondition);
            }

            // The loop is added last so the count check, when present, runs before any item is
            // written.
            statements.Add(loop);
            return statements;
        }
    }
}
