/*
 * Generates write and read statements for a property of a user-defined type that round-trips
 * through text. Writing passes the value's ToString result to GetWriteString. Reading builds a
 * GetCreateTypeInvocationValue expression and assigns it to the property, or Adds it to the list
 * for arrays. In both cases the read goes inside an element read condition block.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using Xtee.CodeDom.MetaInfo;


namespace Xtee.CodeDom.CodeStatements
{
    class UserDefinedTypeCodeStatements : CodeStatementsBase
    {

        public UserDefinedTypeCodeStatements(InfoBase clazz) : base(clazz)
        {

        }

        public override CodeStatement[] GetValueWriteStatements()
        {

            List<CodeStatement> codeStatements = new List<CodeStatement>();

            // The text comes from the value's own ToString, with no type-specific conversion
            // helper.
            codeStatements.Add(new CodeExpressionStatement(GetWriteString(new CodeMethodInvokeExpression(GetElementAccessExpressionStatement(), "ToString"))));

            return codeStatements.ToArray();
        }

  

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            List<CodeStatement> statements = new List<CodeStatement>();
            CodeStatement assignment = null;

            var elementName = GetElementName();

            // The array flag is passed as a literal false here and true in the Add branch,
            // matching the branch taken.
            if (!IsArray)

                assignment = new CodeAssignStatement(
                    GetElementAccessExpressionStatement(),
                    GetCreateTypeInvocationValue(GetFullTypeName(), elementName, false));
            else
            {

                assignment = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("clazz." + PropertyInfo.Name),
                  "Add",
                  GetCreateTypeInvocationValue(GetFullTypeName(), elementName, true)));
            }


            statements.AddRange(GetElementReadConditionBlock(particleType, new List<CodeStatement>() { assignment }, IsArray));
            return statements;
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            decimal minOccurs = ElementPropertyInfo.OccurenceInfo.MinOccurs;
            if (IsArray)
                minOccurs = ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs;

            List<CodeStatement> codeStatements = new List<CodeStatement>();

            // Optional elements (MinOccurs 0) are written without a guard; for arrays, the item
            // element's MinOccurs decides.
            if (minOccurs == 0)
            {
                codeStatements.AddRange(GetValueWriteStatements());

            }
            else
            {
                codeStatements.Add(GetNillabilityCondition(GetValueWriteStatements()));
            }

            return codeStatements;
        }

    }
}
