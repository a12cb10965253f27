/*
 * Produces the CodeDom read and write statements for a class property whose type is a user-defined
 * type, building on the helpers of BaseTypeGenerator. Writing emits a type attribute followed by
 * the value's ToString() as a string. Those writes are wrapped in the base class's nillability
 * condition unless the relevant minOccurs is zero. Reading creates the type from its full name and
 * element name, then either assigns it to the property or, for arrays, adds it to the list
 * property.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;

namespace Xtee.CodeDom.Generator
{
    internal class UserdefinedTypeGenerator : BaseTypeGenerator
    {
        /// <summary>
        /// Constructs the generator for the specified class property.
        /// </summary>
        /// <param name="clazz">The class property info.</param>
        public UserdefinedTypeGenerator(ClassPropertyInfo clazz)
            : base(clazz)
        {
        }

        /// <summary>
        /// Gets the value write statements.
        /// </summary>
        /// <returns></returns>
        public override CodeStatement[] GetValueWriteStatements()
        {
            // The first statement writes the type attribute with false passed in. The second
            // writes the string form of the element's value obtained through ToString().
            return new List<CodeStatement>
                        {
                            GetWriteTypeAttributeStatement(false),
                            new CodeExpressionStatement(
                                GetWriteString(
                                    new CodeMethodInvokeExpression(GetElementAccessExpressionStatement(), "ToString",
                                                                   new CodeExpression[] { }))
                                )
                        }.ToArray();
        }

        /// <summary>
        /// Gets the type read statements.
        /// </summary>
        /// <param name="particleType">Type of the particle.</param>
        /// <returns></returns>
        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            List<CodeStatement> statements = new List<CodeStatement>();
            CodeStatement statement = null;


            string elName = GetElementName();

            // The scalar case assigns the created value to the element access. The array case
            // appends each created value to the list instead.
            if (!IsArray)
                statement = new CodeAssignStatement(GetElementAccessExpressionStatement(), GetCreateTypeInvocationValue(GetFullTypeName(), elName));
            else
            {
                // The snippet refers to a variable named clazz, so the generated read method
                // around it must declare one that holds the object being filled.
                statement =
                    new CodeExpressionStatement(new CodeMethodInvokeExpression(
                                                    new CodeSnippetExpression(
                                                        "clazz." + PropertyInfo.PropertyName
                                                        ), "Add",

                                                    new CodeExpression[]
                                                        {
                                                            GetCreateTypeInvocationValue(GetFullTypeName(), elName)
                                                        }
                                                    ));
            }
            // Both branches go through GetElementReadConditionBlock, which is also given IsArray
            // along with the particle type.
            statements.AddRange(GetElementReadConditionBlock(particleType, new List<CodeStatement> { statement }, IsArray));
    
            return statements;
        }


        /// <summary>
        /// Gets the type content write statement.
        /// </summary>
        /// <returns></returns>
        public override List<CodeStatement> GetTypeContentWriteStatement()
        {
            // For arrays, the item's minOccurs decides rather than the property's own. For
            // example, an array item with minOccurs 1 gets its writes wrapped in
            // GetNillabilityCondition even when the array itself has minOccurs 0.
            decimal minOccurs = PropertyInfo.TypeInfo.Occurence.MinOccurs;
            if (IsArray)
                minOccurs = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs;

            List<CodeStatement> statements = new List<CodeStatement>();
            if (minOccurs == 0)
            {
                statements.AddRange(GetValueWriteStatements());
            }
            else
            {
                statements.Add(GetNillabilityCondition(GetValueWriteStatements()));
            }
            return statements;



        }
    }
}
