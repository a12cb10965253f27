using System;
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core.Exceptions;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.CodeBuilders;


namespace Xtee.CodeDom.CodeStatements
{
    /// <summary>
    /// Generates XML read and write statements for a repeated element, either wrapped in a
    /// container element or, for a special array, as bare repeated items.
    /// </summary>
    internal class ArrayCodeStatements : CodeStatementsBase
    {
        public ArrayCodeStatements(InfoBase classPropertyInfo)
            : base(classPropertyInfo)
        {
        }


        /// <summary>
        /// Returning false here makes GetElementAccessExpression address the array property itself
        /// rather than an item.
        /// </summary>
        protected override bool IsArray
        {
            get { return false; }
        }

        /// <summary>
        /// Get Array Items element statement to write elements
        /// Array
        ///     ===>Array item element
        /// </summary>
        /// <returns></returns>
        private List<CodeStatement> GetArrayItemTypeWriteStatements()
        {
            var arrayTypeStatements = new List<CodeStatement>();

            TypeInfo arrayItemTypeInfo = ElementPropertyInfo.ArrayItemElementInfo.TypeInfo;

            CodeStatementsBase codeBaseStatementsType = null;

            // Item statement generator is chosen by the item type: built-in first, then
            // user-defined, otherwise complex; the three branches cover every case, so the throw
            // below is not reached.
            if (arrayItemTypeInfo.IsBuiltIn())
                codeBaseStatementsType = new BuiltinTypeCodeStatements(PropertyInfo);
            else if (!arrayItemTypeInfo.IsBuiltIn() && arrayItemTypeInfo.IsUserDefined)
                codeBaseStatementsType = new UserDefinedTypeCodeStatements(PropertyInfo);
            else if (!arrayItemTypeInfo.IsUserDefined)
                codeBaseStatementsType = new ComplexTypeCodeStatements(PropertyInfo);

            if (codeBaseStatementsType == null)
                throw new NotSupportedException("Code generation for type :" + PropertyInfo.FullTypeName +" aint available!");

            arrayTypeStatements.AddRange(codeBaseStatementsType.GetWriteStatements(true));

            return arrayTypeStatements;
        }

/// <summary>
        /// Gets Array item statements 
        /// to read array. 
        /// Array
        ///     ===> Item element
        /// </summary>
        /// <returns></returns>
        private List<CodeStatement> GetItemContentReadStatements(ParticleType particle)
        {
            var arrayTypeStatements = new List<CodeStatement>();

          
            TypeInfo arrayItemTypeInfo = ElementPropertyInfo.ArrayItemElementInfo.TypeInfo;

            CodeStatementsBase codeBaseStatementsType = null;

            if (arrayItemTypeInfo.IsBuiltIn())
                codeBaseStatementsType = new BuiltinTypeCodeStatements(PropertyInfo);
            else if (!arrayItemTypeInfo.IsBuiltIn() && arrayItemTypeInfo.IsUserDefined)
                codeBaseStatementsType = new UserDefinedTypeCodeStatements(PropertyInfo);
            else if (!arrayItemTypeInfo.IsUserDefined)
                codeBaseStatementsType = new ComplexTypeCodeStatements(PropertyInfo);

            if (codeBaseStatementsType == null)
                throw new NotSupportedException("Code generation for type :" + PropertyInfo.FullTypeName + " aint available!");

            arrayTypeStatements.AddRange(codeBaseStatementsType.GetReadStatements(particle));

            return arrayTypeStatements;
        }

        /// <summary>
        /// Gets Statements to reads array type object
        /// Array
        ///     ==> Read Statemnt for each item
        /// </summary>
        /// <param name="particleType"></param>
        /// <returns></returns>
        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            var arrayTypeStatements = new List<CodeStatement>();
            var arrayBodyStatement = new List<CodeStatement>();
            

            var currentLoopReadStatements = GetItemContentReadStatements(particleType);
            //Special array does not have any root element node
            //it just a repated element
           if (ElementPropertyInfo.IsSpecialArray)
           {
               arrayTypeStatements.Add(GetArrayInitialization());
               arrayTypeStatements.AddRange(GetReaderLoop(currentLoopReadStatements));
               return arrayTypeStatements;
           }


            arrayBodyStatement.Add(GetArrayInitialization());
            // For a wrapped array the list is created first, then the wrapper is read only if it
            // is not empty.
            arrayBodyStatement.AddRange(GetEmptyCheckCondition(GetArrayReadCodeStatements(currentLoopReadStatements).ToArray()));

            arrayTypeStatements.AddRange(GetElementReadConditionBlock(particleType,arrayBodyStatement, false).ToArray());

            return arrayTypeStatements;
        }

        /// <summary>
        /// Gets Array read statements
        /// </summary>
        /// <param name="loopStatements"></param>
        /// <returns></returns>
        private List<CodeStatement> GetArrayReadCodeStatements(List<CodeStatement> loopStatements)
        {
            var arrayTypeStatements = new List<CodeStatement>();
                var elementName = GetElementName();

                // The wrapper start element is consumed before the item loop and its end element
                // after it, so the loop only sees item nodes.
                arrayTypeStatements.Add(GetReadStartElement(elementName, GetNamespace(),false));
                arrayTypeStatements.AddRange(GetReaderLoop(loopStatements).ToArray());
                arrayTypeStatements.Add(GetReadEndElement());

            return arrayTypeStatements;
        }

      
        /// <summary>
        /// Gets Array type content statement to write
        /// Array
        ///     =====> Write for each item
        /// </summary>
        /// <returns></returns>
        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
             var wrapArrayStatements = new List<CodeStatement>();

            //For arrays the minoccurs is always zero, thus null element will be written into teh document
            //by the writer.write element string(,nil=true,..), if we have only single statement.
            //But here complex type will be serialized and element node will be written,
            //so we need to get the element labeled with property name into document
            //so here check in array of size 1 can be null, then write the goddamn property name
            if (ElementPropertyInfo.OccurenceInfo.MinOccurs == 0 || ElementPropertyInfo.IsSpecialArray)
                wrapArrayStatements.AddRange(GetArrayContentStatements());
            else
            {
                var arrayItemElementWrite = GetNillabilityCondition(GetArrayContentStatements().ToArray());
                wrapArrayStatements.Add(arrayItemElementWrite);
            }

            return wrapArrayStatements;
        }

        private List<CodeStatement> GetArrayContentStatements()
        {
            var  arrayStatements = new List<CodeStatement>();

            // Item minOccurs of 0 writes only non-null items; 1 or more writes every item, after
            // the loop's check of the item count.
            if (ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs == 0)
            {
                var loopStatements = new List<CodeStatement>();

                loopStatements.Add(new CodeConditionStatement(
                                     GetElementNotEqualsNull(true),
                                       GetArrayItemTypeWriteStatements().ToArray())
                                   );

                arrayStatements.AddRange(GetWriterLoop(loopStatements));
                return arrayStatements;
            }

            arrayStatements.AddRange(GetWriterLoop(GetArrayItemTypeWriteStatements()));
            return arrayStatements;
        }

        /// <summary>
        /// Gets code statements to initialize array T[]
        /// </summary>
        /// <returns></returns>
        public CodeStatement GetArrayInitialization()
        {
            // Always replaces the property with a fresh list, so reading discards any items
            // already present.
            var typeName = new PropertyBuilder().GetPropertyTypeName(PropertyInfo); 

            return new CodeAssignStatement(
                       new CodeSnippetExpression("clazz." + PropertyInfo.Name),
                       new CodeObjectCreateExpression(typeName)
                       ); 
        }

        /// <summary>
        /// Gets code statements for array based on type of array.
        /// 1) if type of array has minoccurs of >1 
        /// </summary>
        /// <param name="loopStatements"></param>
        /// <returns></returns>
        public List<CodeStatement> GetReaderLoop(List<CodeStatement> loopStatements)
        {
            var minoccurs = ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs;
            var arrayTypeStatements = new List<CodeStatement>();


            //Create a loop to repeatatedly read the element while type of node is start element
            var comparisonExpression = new CodeBinaryOperatorExpression(
                new CodeBinaryOperatorExpression(GetReaderProperty("NodeType"), CodeBinaryOperatorType.IdentityInequality
                , GetXmlNodeTypeProperty("EndElement"))
                , CodeBinaryOperatorType.BooleanAnd,
                new CodeBinaryOperatorExpression(GetReaderProperty("LocalName"), CodeBinaryOperatorType.ValueEquality
                , new CodePrimitiveExpression(GetElementName(true))));

            var loop = new CodeIterationStatement();
            loop.InitStatement = new CodeExpressionStatement(new CodeSnippetExpression(""));
            loop.TestExpression = comparisonExpression;
            loop.IncrementStatement = new CodeExpressionStatement(new CodeSnippetExpression(""));
            loop.Statements.AddRange(loopStatements.ToArray());

            arrayTypeStatements.Add(loop);

            // After reading, a count below the item minOccurs throws MinOccurrenceException; e.g.
            // minOccurs 2 with one item read throws.
            if (minoccurs > 0)
            {
                var arrayMinCheckExpression = new CodeBinaryOperatorExpression
                                                  (new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("clazz." + PropertyInfo.Name), "Count"),
                                                   CodeBinaryOperatorType.LessThan, new CodePrimitiveExpression(minoccurs));

                var minoccurExceptionCondition = new CodeConditionStatement
                    (arrayMinCheckExpression, new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(MinOccurrenceException)
                            , new CodePrimitiveExpression(minoccurs), new CodePrimitiveExpression(GetElementName(true)))));

                //But if the array is optional, check no of repated elment is equal or grater
                //than the mintoccuest else throw exception
                arrayTypeStatements.Add(minoccurExceptionCondition);
            }

            return arrayTypeStatements;
        }

        public List<CodeStatement> GetWriterLoop(List<CodeStatement> loopstatements)
        {
            var minoccurs = ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs;

            var arrayTypeStatements = new List<CodeStatement>();
            var loopCondition = new CodeBinaryOperatorExpression(
                              new CodeVariableReferenceExpression("x"), CodeBinaryOperatorType.LessThan,
                              new CodeVariableReferenceExpression(GetElementAccessExpression(IsArray) + ".Count"));

           /*
            * for array(nill) is written as 
            * is (con.repated_element != null) && for(....)
            * 
            * for not array will be written as 
            * for(....)
            * */
            var arrayNullCheckExpression =
                new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression
                                                     (GetElementAccessExpression(IsArray)), CodeBinaryOperatorType.IdentityInequality,new CodePrimitiveExpression(null));


            var forExpression = new CodeBinaryOperatorExpression(arrayNullCheckExpression
                 , CodeBinaryOperatorType.BooleanAnd, loopCondition);


            var arrayLoopStatement = new CodeIterationStatement(new CodeVariableDeclarationStatement(typeof(int), "x",
                                                                           new CodePrimitiveExpression(0))
                                                               , forExpression, new CodeAssignStatement
                                                                  (new CodeVariableReferenceExpression("x"),
                                                                   new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression("x"), CodeBinaryOperatorType.Add, new CodePrimitiveExpression(1))), loopstatements.ToArray());
            

            // For required items a null or too-short array throws before any item is written, so
            // no partial output is produced.
            if (minoccurs > 0)
            {
                var arrayNullExpression = new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression("clazz." + PropertyInfo.Name), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(null));
                var arrayCountExpression = new CodeBinaryOperatorExpression(new CodePropertyReferenceExpression
                                                                                     (new CodeVariableReferenceExpression
                                                                                          ("clazz." + PropertyInfo.Name), "Count"), CodeBinaryOperatorType.LessThan, new CodePrimitiveExpression(minoccurs));
                
                var arrayMinCheckExpression = new CodeBinaryOperatorExpression(arrayNullExpression, CodeBinaryOperatorType.BooleanOr, arrayCountExpression);

                var minoccurExceptionCondition = new CodeConditionStatement
                    (arrayMinCheckExpression, new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(MinOccurrenceException)
                                        , new CodePrimitiveExpression(minoccurs), new CodePrimitiveExpression(GetElementName(true))
                                              )));


                arrayTypeStatements.Add(minoccurExceptionCondition);
            }


            arrayTypeStatements.Add(arrayLoopStatement);
            return arrayTypeStatements;

        }
    }
}
