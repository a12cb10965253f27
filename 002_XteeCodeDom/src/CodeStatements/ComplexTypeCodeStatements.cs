/*
 * Generates CodeDom statements that write and read a property whose type is a complex type with
 * its own generated serializer. Writing runs in a fixed order: type map writer setup, an optional
 * type attribute, a serializer variable declaration, then attribute and content writes through
 * that variable. Reading first constructs the entity and assigns or Adds it. Then, under an empty
 * check, it declares the serializer and reads attributes, the start element, content and the end
 * element. The serializer variable name travels from the declaring method to the later calls
 * through an out parameter. Subclasses can override GetDeclareSerializerStatement and
 * GetWriteTypeAttribute.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;

namespace Xtee.CodeDom.CodeStatements
{
    public class ComplexTypeCodeStatements : CodeStatementsBase
    {

        public ComplexTypeCodeStatements(InfoBase element) : base(element)
        {

        }

        /// <summary>
        /// The variable name is NameCamelCase plus "Serializer", so "address" gives
        /// "addressSerializer". Because it is declared with var, the generated code infers its type
        /// from the serializer creation expression, and every later Write or Read call must use the
        /// returned name.
        /// </summary>
        protected virtual CodeVariableDeclarationStatement GetDeclareSerializerStatement(out string serializerVariableName, CodeExpression clazzProperty)
        {

            serializerVariableName = PropertyInfo.NameCamelCase + "Serializer";
            return new CodeVariableDeclarationStatement("var",
                serializerVariableName, GetCreateSerializerStatement(clazzProperty, PropertyInfo));
        }


        public override CodeStatement[] GetValueWriteStatements()
        {
            List<CodeStatement> codeStatements = new List<CodeStatement>();

            // The type map writer assignment comes first so the type attribute and serializer
            // statements that follow run after it.
            codeStatements.Add(GetTypeMapItemWriterAssignmentStatement());
            codeStatements.Add(GetShouldWriteTypeAttributeStatement());

            string serializerVariableName = "";
            codeStatements.Add(GetDeclareSerializerStatement(out serializerVariableName, GetElementAccessExpressionStatement()));

            // The attribute write is emitted before the content write, so attributes land on the
            // element before any child content.
            codeStatements.Add(GetWriteXmlAttributesStatement(serializerVariableName));
            codeStatements.Add(GetWriteXmlStatement(serializerVariableName));

            return codeStatements.ToArray();
        }

        public CodeStatement GetShouldWriteTypeAttributeStatement()
        {
            CodeStatement writeAttribute = GetWriteTypeAttributeStatement(true);
            // For arrays, the declared type comes from the item element, and the property is
            // indexed with [x]. The generated statements therefore rely on a loop variable named x
            // around them.
            string typeName = IsArray ? ElementPropertyInfo.ArrayItemElementInfo.FullTypeName : PropertyInfo.FullTypeName;
            string propertyName = IsArray ? PropertyInfo.Name + "[x]" : PropertyInfo.Name;

            // The type attribute is written only when the generated ShouldWriteTypeAttribute call,
            // given the declared type and the value's runtime type, returns true.
            return new CodeConditionStatement(
                new CodeSnippetExpression(string.Format("ShouldWriteTypeAttribute(typeof({0}), clazz.{1}.GetType())", typeName, propertyName)),
                new CodeStatement[] { writeAttribute });
        }

        /// <summary>
        /// With fromMeta true, the namespace and name are read at run time from a generated
        /// variable named "meta" plus the property name, such as
        /// metaAddress.TypeQualifiedName.Name. With fromMeta false, names taken from the schema are
        /// hard-coded instead.
        /// </summary>
        public CodeStatement GetWriteTypeAttributeStatement(bool fromMeta)
        {
            if (fromMeta)
            {
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"),
                                                                                    "WriteTypeAttribute",
                                                                                    new CodeSnippetExpression("meta" +
                                                                                                                PropertyInfo
                                                                                                                    .Name +
                                                                                                                ".TypeQualifiedName.Namespace"),
                                                                                    new CodeSnippetExpression("meta" +
                                                                                                                PropertyInfo
                                                                                                                    .Name +
                                                                                                                ".TypeQualifiedName.Name")));
            }

            // Named types use their schema type name. Anonymous types fall back to the element's
            // namespace and a name built from the element path followed by the element name.
            if (!PropertyInfo.IsAnonymous)
            {
                if (!IsArray)
                {
                    return GetWriteTypeAttribute(PropertyInfo.SchemaTypeName.Namespace, PropertyInfo.SchemaTypeName.Name);

                }
                else
                {
                    return GetWriteTypeAttribute(ElementPropertyInfo.ArrayItemElementInfo.SchemaTypeName.Namespace, ElementPropertyInfo.ArrayItemElementInfo.SchemaTypeName.Name);
                }
            }
            else if (!IsArray)
            {
                return
                    GetWriteTypeAttribute(PropertyInfo.QualifiedName.Namespace, PropertyInfo.GetElementPath() + GetElementName());
            }
            else
            {
                return GetWriteTypeAttribute(ElementPropertyInfo.ArrayItemElementInfo.QualifiedName.Namespace,
                                                                   ElementPropertyInfo.ArrayItemElementInfo.ElementPath +
                                                                   GetElementName());

            }
        }

        /// <summary>
        /// Both values are emitted as quoted string literals, so they are fixed when the code is
        /// generated.
        /// </summary>
        protected virtual CodeExpressionStatement GetWriteTypeAttribute(string nameSpace, string elementName)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteTypeAttribute",
                                                                           new CodeSnippetQuotedExpression(nameSpace),
                                                                           new CodeSnippetQuotedExpression(elementName)));
        }


        private CodeStatement[] GetComplexTypeReadStatements()
        {
            List<CodeStatement> statements = new List<CodeStatement>();

            string elementName = GetElementName();
            string serializerVariableName = "";

            // For arrays, the serializer is bound to the local "item" declared in
            // GetTypeReadStatements; for scalars, it is bound to the property itself.
            if (IsArray)
            {
                var expression = new CodeSnippetExpression("item");
                statements.Add(GetDeclareSerializerStatement(out serializerVariableName, expression));
            }

            else
                statements.Add(GetDeclareSerializerStatement(out serializerVariableName, GetElementAccessExpressionStatement()));


            // Attributes are read before GetReadStartElement consumes the start tag, and content
            // is read between the start and end element calls.
            statements.Add(GetReadXmlAttributesStatement(serializerVariableName));

            statements.Add(GetReadStartElement(elementName, GetNamespace(), IsArray));

            statements.Add(GetReadXmlStatement(serializerVariableName));

            statements.Add(GetReadEndElement());
            return statements.ToArray();
        }

        public override List<CodeStatement> GetTypeContentWriteStatement()
        {

            // For arrays, the item element's MinOccurs replaces the property's.
            decimal minOccurs = ElementPropertyInfo.OccurenceInfo.MinOccurs;
            if (IsArray)
                minOccurs = ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs;

            List<CodeStatement> codeStatements = new List<CodeStatement>();

            // Optional elements are written without a guard, while required ones go through
            // GetNillabilityCondition.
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

        protected override List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {

            List<CodeStatement> statements = new List<CodeStatement>();
            List<CodeStatement> codeStatements = new List<CodeStatement>();

            CodeStatement assignment = null;
            if (!IsArray)
            {
                // The entity is constructed and assigned before the empty check. The property is
                // therefore set to a new object even when the empty check skips the content read.
                assignment = new CodeAssignStatement(
                    GetElementAccessExpressionStatement(),
                    CallEntityConstructor());
            }
            else
            {
                assignment = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("clazz." + PropertyInfo.Name),
                  "Add",
                  new CodeSnippetExpression("item")));
            }

            codeStatements.Add(GetTypeMapItemReaderAssignmentStatement());

            // The item variable must be declared before the Add statement that references it and
            // before the serializer that binds to it.
            if (IsArray)
                codeStatements.Add(new CodeVariableDeclarationStatement(GetFullTypeName(), "item", CallEntityConstructor()));

            codeStatements.Add(assignment);

            // The whole serializer read sequence is placed inside GetEmptyCheckCondition.
            codeStatements.AddRange(GetEmptyCheckCondition(GetComplexTypeReadStatements()));
            statements.AddRange(GetElementReadConditionBlock(particleType, codeStatements, IsArray));
            return statements;

        }


    }
}
