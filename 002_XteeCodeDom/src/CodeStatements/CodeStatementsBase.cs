using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Xml;
using Xtee.Core;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using System.Linq;
using Xtee.Core.Enums;
using System.Collections;

namespace Xtee.CodeDom.Generator
{
    public class BaseTypeGenerator
    {
        #region Properties
        /// <summary>
        /// The prefix is prepended to type names that lack it and is used to detect ones that
        /// already have it.
        /// </summary>
        public static string GLOBAL = "global::";
        protected ClassPropertyInfo PropertyInfo;
        public BaseTypeGenerator(ClassPropertyInfo element)
        {
            this.PropertyInfo = element;
        }
        protected virtual bool IsArray
        {
            get
            {
                return PropertyInfo.TypeInfo.Occurence.IsArray;
            }
        }
        #endregion

        #region Expressions

        public string GetNamespace()
        {
            string ns = PropertyInfo.QualifiedName.Namespace;
            if (this.IsArray)
                ns = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.QualifiedName.Namespace;

            return ns;
        }
        public bool IsAnonymous()
        {
            if (this.IsArray)
                return PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.IsAnonymous;
            return PropertyInfo.TypeInfo.IsAnonymous;
        }
        /// <summary>
        /// For an array, the item type's name is used. The global:: prefix stops the generated code
        /// from resolving the name against namespaces it declares itself. Anonymous type names and
        /// names that already carry the prefix are returned unchanged.
        /// </summary>
        public string GetFullTypeName()
        {
            string fullTypeName = PropertyInfo.TypeInfo.FullTypeName;
            if (this.IsArray)
            {
                fullTypeName = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.FullTypeName;
            }
            if (fullTypeName.StartsWith(GLOBAL) || IsAnonymous())
                return fullTypeName;
            else
                return GLOBAL + fullTypeName;
        }
        /// <summary>
        /// Choice classes keep their value in a single field named Choice, so the property name is
        /// ignored there. Array items are indexed with "x", which the surrounding generated loop
        /// must declare.
        /// </summary>
        public string GetElementAccessExpression(bool forArrayItem)
        {
            string fieldName = "clazz." + (PropertyInfo.Clazz.ParticleType == ParticleType.Choice ? "Choice" : PropertyInfo.PropertyName);
            if (forArrayItem) fieldName += "[" + "x" + "]";
            return fieldName;
        }
        public string GetElementName()
        {
            return GetElementName(IsArray);
        }
        public string GetElementName(bool forArry)
        {
            // When there is no array item info, the property's own element name is used even when
            // forArry is true.
            if (forArry && PropertyInfo.TypeInfo.Occurence.ArrayItemInfo != null)
                return PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.QualifiedName.Name;
            return PropertyInfo.QualifiedName.Name;
        }
        public bool IsNillable()
        {
            if (IsArray)
                return PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.IsNillable;
            return PropertyInfo.TypeInfo.Occurence.IsNillable;
        }
        /// <summary>
        /// The generated code reads the start tag, the content and the end tag only when the
        /// element is not empty. An empty element such as &lt;x/&gt; is skipped, so no content
        /// statements run for it.
        /// </summary>
        public CodeStatement[] GetEmptyCheckCondition(CodeStatement[] contentReadStatements)
        {
            List<CodeStatement> result = new List<CodeStatement>();
            CodeConditionStatement ifStatement = GetReaderEmptyElementCheckExpression();
            string elementName = this.GetElementName();
            ifStatement.TrueStatements.Add(GetReadStartElement(elementName, GetNamespace()));
            ifStatement.TrueStatements.AddRange(contentReadStatements);
            ifStatement.TrueStatements.Add(GetReadEndElement());
            result.Add(ifStatement);
            return result.ToArray();
        }
        /// <summary>
        /// For an array item, the path and MinOccurs come from the item info instead of the
        /// property. The description passed on is the path followed by the element name.
        /// </summary>
        public List<CodeStatement> GetElementReadConditionBlock(ParticleType particleType, List<CodeStatement> assignStatements, bool forArrayItem)
        {
            string propertyName = this.PropertyInfo.PropertyName;
            string description = this.PropertyInfo.GetElementPath();
            decimal MinOccurs = this.PropertyInfo.TypeInfo.Occurence.MinOccurs;
            if (forArrayItem)
            {
                ArrayItemTypeInfo info = this.PropertyInfo.TypeInfo.Occurence.ArrayItemInfo;
                description = info.ElementPath;
                MinOccurs = info.TypeInfo.Occurence.MinOccurs;
            }
            string elementName = GetElementName(forArrayItem);

            List<CodeStatement> resultt = new List<CodeStatement>();
            resultt.AddRange(GetElementReadConditionBlock(elementName, propertyName, assignStatements, IsNillable(), particleType, MinOccurs, description + elementName, forArrayItem));
            return resultt;
        }
        /// <summary>
        /// Emits the read block for one element. If the element is not nillable, the generated code
        /// throws NillableNotAllowedException when the element carries nil, and otherwise runs the
        /// assignments. If it is nillable, the assignments run only when IsElementNil() is false. A
        /// nil array item appends null so the item count is kept, and then the reader skips the
        /// element.
        /// </summary>
        private static IEnumerable<CodeStatement> GetElementReadConditionBlock(string elementName, string propertyName, List<CodeStatement> assigneStatement, bool isNillable, ParticleType particleType, decimal occurs, string description, bool forArrayItem)
        {
            List<CodeStatement> result = new List<CodeStatement>();

            if (!isNillable)
            {
                result.Add(new CodeConditionStatement(GetReaderMethod("IsElementNil"), GetNillableNotAllowedStatement(description)));
                result.AddRange(assigneStatement);
            }
            else
            {
                List<CodeStatement> falseStatement = new List<CodeStatement>();
                if (forArrayItem)
                    falseStatement.Add(GetAddNullToArray(propertyName));
                falseStatement.Add(new CodeExpressionStatement(GetReaderMethod("Skip")));
                result.Add(new CodeConditionStatement(GetIsElementNil(), assigneStatement.ToArray(), falseStatement.ToArray()));
            }
            // For non-All groups, an optional element (occurs 0) returns without a name check
            // here. For a non-array sequence member, GetReadStatements wraps the block in its own
            // LocalName test. A required element is read only when the reader's LocalName matches.
            // Any other name throws UnExpectedElementException with the path and the actual
            // LocalName.
            if (particleType != ParticleType.All)
            {
                if (occurs == 0)
                    return result;

                List<CodeStatement> retList = new List<CodeStatement>(new CodeStatement[] {
                    new CodeConditionStatement(GetReaderLocalNameEquals(elementName),result.ToArray()
                    ,new CodeStatement[] { GetUnexpectedElemntException(description) }
                    )});
                return retList;
            }
            else if (particleType == ParticleType.All)
            {
                // In an All group, each non-array element gets a label and ends with goto START,
                // so the dispatcher in ReadXml picks whichever element comes next. Labels drop
                // dots because the emitted label must be a plain identifier, so "a.b" becomes
                // "ab". The same Replace must be used in GetXmlReadMethodBody or the gotos will
                // not resolve.
                if (!forArrayItem)
                {
                    result.Insert(0, new CodeLabeledStatement(elementName.Replace(".", "")));
                    result.Add(new CodeGotoStatement("START"));
                }
                return result;
            }
            else
                return new List<CodeStatement>();
        }
        /// <summary>
        /// The element name is inserted into the snippet without escaping, so it must not contain
        /// quotes.
        /// </summary>
        private static CodeSnippetExpression GetReaderLocalNameEquals(string elementName)
        {
            return new CodeSnippetExpression("Reader.LocalName==\"" + elementName + "\"");
        }
        private static CodeThrowExceptionStatement GetUnexpectedElemntException(string description)
        {
            return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(UnExpectedElementException).FullName, new CodeExpression[]{
                new CodePrimitiveExpression(description),
                    new CodeSnippetExpression("Reader.LocalName")}));
        }
        /// <summary>
        /// A nil item adds null to clazz.&lt;Property&gt;, so the resulting list keeps one entry
        /// per element read.
        /// </summary>
        private static CodeExpressionStatement GetAddNullToArray(string propertyName)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("clazz"), propertyName), "Add", new CodeExpression[] { new CodePrimitiveExpression(null) }));
        }
        /// <summary>
        /// The generated test is IsElementNil() == false, which selects the branch that reads a
        /// real value.
        /// </summary>
        private static CodeBinaryOperatorExpression GetIsElementNil()
        {
            CodeBinaryOperatorExpression expression = new CodeBinaryOperatorExpression(GetReaderMethod("IsElementNil"), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(false));
            return expression;
        }
        private static CodeStatement GetNillableNotAllowedStatement(string description)
        {
            CodeStatement result = new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(NillableNotAllowedException).FullName, new CodeExpression[]{
                        new CodePrimitiveExpression(description)}));
            return result;
        }
        public CodeMethodInvokeExpression CallEntityConstructor()
        {
            return new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("meta" + PropertyInfo.PropertyName), "NewEntity<" + GetFullTypeName() + ">");
        }
        /// <summary>
        /// Declares meta&lt;PropertyName&gt;. CallEntityConstructor and the serializer helpers
        /// refer to this variable by the same name, so this declaration must come first in the
        /// generated method.
        /// </summary>
        public CodeStatement GetTypeMapItemReaderAssignementStatement()
        {
            CodeMethodInvokeExpression meta = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "GetMetaData<" + GetFullTypeName() + ">", new CodeExpression[] { new CodeSnippetExpression("Reader"), new CodePrimitiveExpression(GetElementQualifedName(IsArray).Name), new CodePrimitiveExpression(GetElementQualifedName(IsArray).Namespace) });
            CodeVariableDeclarationStatement var = new CodeVariableDeclarationStatement("global::Xtee.Core.SerializationMetadata", "meta" + PropertyInfo.PropertyName, meta);
            return var;
        }
        public CodeStatement GetTypeMapItemWriterAssignementStatement()
        {
            CodeMethodInvokeExpression meta = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "GetMetaData", new CodeExpression[] { GetElementAccessExpressionStatement() });
            CodeVariableDeclarationStatement var = new CodeVariableDeclarationStatement("global::Xtee.Core.SerializationMetadata", "meta" + PropertyInfo.PropertyName, meta);
            return var;
        }
        /// <summary>
        /// The condition is Reader.IsEmptyElement == false with an empty true branch, so callers
        /// must fill in the true branch. The else branch already skips the element.
        /// </summary>
        public CodeConditionStatement GetReaderEmptyElementCheckExpression()
        {
            CodeConditionStatement ifStatement = new CodeConditionStatement(new CodeBinaryOperatorExpression(GetReaderProperty("IsEmptyElement"), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(false)), new CodeStatement[] { }, new[] { new CodeExpressionStatement(GetReaderMethod("Skip")) });
            return ifStatement;
        }
        /// <summary>
        /// A non-null value runs trueStatements. A null value either throws
        /// NillableNotAllowedException or writes xsi:nil, depending on nillability.
        /// </summary>
        protected virtual CodeConditionStatement GetNillabilityCondition(CodeStatement[] trueStatements)
        {
            string fieldName = PropertyInfo.PropertyName;
            CodeConditionStatement nillableCond = new CodeConditionStatement(GetElementNotEqualsNull(IsArray), trueStatements,
                new CodeStatement[] {
                    GetWriteThrowIfNillableNotAllowed(IsNillable(),fieldName) });
            return nillableCond;
        }

        /// <summary>
        /// Anonymous types have no schema type name, so a name is built from the element path
        /// joined directly to the element name, with no separator added. For path "P" and element
        /// "E" the result is "PE". The namespace is taken from the element instead of the schema
        /// type.
        /// </summary>
        public XmlQualifiedName GetElementQualifedName(bool forArrayItem)
        {
            string name = PropertyInfo.SchemaTypeName.Name;
            string nameSpace = PropertyInfo.SchemaTypeName.Namespace;
            if (forArrayItem)
            {
                name = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementSchemaType.Name;
                nameSpace = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementSchemaType.Namespace;
            }
            if (PropertyInfo.IsAnonymous)
            {
                name = PropertyInfo.GetElementPath() + PropertyInfo.QualifiedName.Name;
                nameSpace = PropertyInfo.QualifiedName.Namespace;

                if (forArrayItem)
                {
                    name = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementPath + PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.QualifiedName.Name;
                    nameSpace = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.QualifiedName.Namespace;
                }
            }
            return new XmlQualifiedName(name, nameSpace);
        }
        public CodePropertyReferenceExpression GetCreateTypeInvocationValue(string typename, string elementAccess)
        {
            return GetCreateTypeInvocationValue(null, typename, GetReadString(new CodeSnippetQuotedExpression(elementAccess), PropertyInfo.QualifiedName.Namespace));
        }
        /// <summary>
        /// With fromMeta, the type name and namespace are read at run time from the
        /// meta&lt;Property&gt; variable, so GetTypeMapItemWriterAssignementStatement must be
        /// emitted before this statement. Otherwise the schema type name is used, or for anonymous
        /// types the element path joined to the element name.
        /// </summary>
        public CodeStatement GetWriteTypeAttributeStatement(bool fromMeta)
        {
            if (fromMeta)
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteTypeAttribute", new CodeExpression[]{
                        new CodeSnippetExpression("meta"+PropertyInfo.PropertyName+".TypeQualifiedName.Namespace"),
                        new CodeSnippetExpression("meta"+PropertyInfo.PropertyName+".TypeQualifiedName.Name")}));
            else
            {
                if (!PropertyInfo.IsAnonymous)
                {
                    CodeStatement writeTypeAttr = null;
                    if (!IsArray)
                    {
                        writeTypeAttr = GetWriteTypeAttribute(PropertyInfo.SchemaTypeName.Namespace, PropertyInfo.SchemaTypeName.Name);
                        return writeTypeAttr;
                    }
                    else
                    {
                        writeTypeAttr = GetWriteTypeAttribute(PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementSchemaType.Namespace, PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementSchemaType.Name);
                        return writeTypeAttr;
                    }
                }
                else if (!IsArray)
                {
                    CodeStatement writeTypeAttr = GetWriteTypeAttribute(PropertyInfo.QualifiedName.Namespace, PropertyInfo.GetElementPath() + GetElementName());
                    return writeTypeAttr;
                }
                else
                {
                    CodeExpressionStatement writeTypeArrtr = GetWriteTypeAttribute(PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.QualifiedName.Namespace, PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.ElementPath + GetElementName());
                    return writeTypeArrtr;
                }
            }
        }
        public CodeSnippetExpression GetElementAccessExpressionStatement()
        {
            string fieldName = GetElementAccessExpression(IsArray);
            return new CodeSnippetExpression(fieldName);
        }
        /// <summary>
        /// base.WriteXml is called before any property is written, so base-class content always
        /// comes first.
        /// </summary>
        public static CodeMemberMethod GetXmlWriteMethodBody(List<CodeStatement> writeStatements)
        {
            CodeMemberMethod method = new CodeMemberMethod();
            method.Name = "WriteXml";
            method.Attributes = MemberAttributes.Override | MemberAttributes.Public;
            CodeParameterDeclarationExpression writerParam = new CodeParameterDeclarationExpression("global::" + typeof(IXteeXmlWriter).FullName, "Writer");
            method.Parameters.Add(writerParam);
            method.Statements.Add(new CodeExpressionStatement(
                    new CodeMethodInvokeExpression(
                        new CodeBaseReferenceExpression(), "WriteXml",
                            new CodeExpression[] { new CodeSnippetExpression("Writer") })));

            method.Statements.AddRange(writeStatements.ToArray());
            return method;
        }
        /// <summary>
        /// Builds ReadXml. base.ReadXml runs first, then the All-group dispatcher if any, then the
        /// per-element read statements. The order matters because the dispatcher's gotos jump
        /// forward into labels placed inside readStatements.
        /// </summary>
        public static CodeMemberMethod GetXmlReadMethodBody(List<CodeStatement> readStatements, ParticleType particleType, List<string> elements)
        {
            CodeMemberMethod method = new CodeMemberMethod();
            method.Name = "ReadXml";
            method.Attributes = MemberAttributes.Override | MemberAttributes.Public;

            CodeParameterDeclarationExpression readerParam = new CodeParameterDeclarationExpression("global::" + typeof(IXteeXmlReader).FullName, "Reader");
            method.Parameters.Add(readerParam);

            List<CodeStatement> startStatements = new List<CodeStatement>();

            // The dispatcher is a START label followed by a nested if/else chain over the element
            // names. For elements "a" and "b.c" it yields: START: if LocalName=="a" goto a; else
            // if LocalName=="b.c" goto bc; else return. An unknown name, or the end of the group,
            // therefore ends reading. With an empty element list, nothing is emitted.
            if (particleType == ParticleType.All)
            {
                CodeConditionStatement elemCond = null;
                CodeConditionStatement elemCond2 = null;
                foreach (string elemName in elements)
                {
                    // elemCond is null only before the first iteration, so the START label and the
                    // head of the chain are emitted once.
                    bool isFirstElement = elemCond == null;
                    elemCond = new CodeConditionStatement(
                        new CodeBinaryOperatorExpression(
                                            new CodeSnippetExpression("Reader.LocalName"), CodeBinaryOperatorType.IdentityEquality,
                                            new CodePrimitiveExpression(elemName)), new CodeStatement[] { });
                    string elemName1 = elemName.Replace(".", "");
                    elemCond.TrueStatements.Add(new CodeGotoStatement(elemName1));
                    if (isFirstElement)
                    {
                        startStatements.Add(new CodeLabeledStatement("START"));
                        startStatements.Add(elemCond);
                        elemCond2 = elemCond;
                        // With a single element, the first condition is also the last one, so its
                        // else branch returns.
                        if (elements.Count == 1)
                        {
                            elemCond.FalseStatements.Add(new CodeMethodReturnStatement());
                        }
                    }
                    else
                    {
                        // Each later condition is nested in the previous one's else branch, which
                        // keeps the chain a single if/else-if sequence.
                        elemCond2.FalseStatements.Add(elemCond);
                        elemCond2 = elemCond;
                        // The return is attached to the condition whose stripped name equals the
                        // stripped name of the last element in the list.
                        if (elemName1 == elements[elements.Count - 1].Replace(".", ""))
                        {
                            elemCond.FalseStatements.Add(new CodeMethodReturnStatement());
                        }
                    }
                }
            }
            method.Statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), "ReadXml", new CodeExpression[] { new CodeSnippetExpression("Reader") })));
            method.Statements.AddRange(startStatements.ToArray());
            method.Statements.AddRange(readStatements.ToArray());
            return method;
        }
        public virtual CodeStatement[] GetValueWriteStatements()
        {
            return new CodeStatement[] { };
        }
        /// <summary>
        /// Start and end tags are omitted for a non-array property whose occurrence is
        /// IsSpecialCase, and only its content is written. Array items always get their own tags.
        /// An optional non-special, non-array property is wrapped in a not-null check, so a null
        /// value writes no element at all.
        /// </summary>
        public IEnumerable<CodeStatement> GetWriteStatements(bool forArrayItem)
        {
            List<CodeStatement> ret = new List<CodeStatement>();
            if (forArrayItem || !PropertyInfo.TypeInfo.Occurence.IsSpecialCase)
                ret.Add(GetWriteStartElement(forArrayItem));
            ret.AddRange(GetTypeContentWriteStatement());

            if (forArrayItem || !PropertyInfo.TypeInfo.Occurence.IsSpecialCase)
                ret.Add(GetWriteEndElement());

            if (!forArrayItem && !PropertyInfo.TypeInfo.Occurence.IsSpecialCase && PropertyInfo.TypeInfo.Occurence.MinOccurs == 0)
                return new List<CodeStatement>() { new CodeConditionStatement(GetElementNotEqualsNull(IsArray), ret.ToArray()) };
            else
            {
                return ret;
            }
        }
        private IEnumerable<CodeStatement> GetChoiceCond(List<CodeStatement> truStatements)
        {
            string typename = PropertyInfo.TypeInfo.SystemEquivalentFullTypeName;

            if (string.IsNullOrEmpty(typename))
                typename = PropertyInfo.TypeInfo.FullTypeName;

            CodeSnippetExpression expr = new CodeSnippetExpression(GetElementAccessExpression(false) + " is " + typename);
            CodeConditionStatement cond = new CodeConditionStatement(expr, truStatements.ToArray());
            return new List<CodeStatement>() { cond };
        }

        /// <summary>
        /// FileInfo values also need Exists to be true, so a reference to a missing file is treated
        /// like null.
        /// </summary>
        public CodeSnippetExpression GetElementNotEqualsNull(bool forArrayItem)
        {
            if (PropertyInfo.TypeInfo.FullTypeName == typeof(System.IO.FileInfo).FullName)
                return new CodeSnippetExpression(GetElementAccessExpression(forArrayItem) + "!=null && " + GetElementAccessExpression(forArrayItem) + ".Exists");
            return new CodeSnippetExpression(GetElementAccessExpression(forArrayItem) + "!=null");
        }
        public virtual List<CodeStatement> GetTypeContentWriteStatement()
        {
            return new List<CodeStatement>();
        }
        /// <summary>
        /// MinOccurs is taken from the array item when the property is an array. For an optional
        /// non-array element in a sequence, the read runs only when the reader is on that element's
        /// name. Optional arrays and All members get no outer name test here. For an optional
        /// element in any other particle type, nothing is emitted.
        /// </summary>
        public virtual IEnumerable<CodeStatement> GetReadStatements(ParticleType particleType)
        {
            decimal MinOccurs = PropertyInfo.TypeInfo.Occurence.MinOccurs;
            if (IsArray)
                MinOccurs = PropertyInfo.TypeInfo.Occurence.ArrayItemInfo.TypeInfo.Occurence.MinOccurs;

            List<CodeStatement> ret = new List<CodeStatement>();
            if (MinOccurs == 0)
            {
                switch (particleType)
                {
                    case ParticleType.Sequence:
                        if (IsArray)
                            ret.AddRange(GetTypeReadStatements(particleType));
                        else
                            ret.Add(new CodeConditionStatement(GetReaderLocalNameEquals(GetElementName()), GetTypeReadStatements(particleType).ToArray()));
                        break;
                    case ParticleType.All:
                        ret.AddRange(GetTypeReadStatements(particleType).ToArray());
                        break;
                }
            }
            else
            {
                ret.AddRange(GetTypeReadStatements(particleType));
            }
            return ret;
        }

        protected virtual List<CodeStatement> GetTypeReadStatements(ParticleType particleType)
        {
            return new List<CodeStatement>();
        }
        public static CodeMethodInvokeExpression GetReaderMethod(string name)
        {
            CodeMethodInvokeExpression mehtod =
                new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeVariableReferenceExpression("Reader"), name)
                    );
            return mehtod;
        }

        protected static CodePropertyReferenceExpression GetReaderProperty(string propertyName)
        {
            CodePropertyReferenceExpression mehtod =
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Reader"), propertyName);
            return mehtod;
        }
        protected static CodePropertyReferenceExpression GetXmlNodeTypeProperty(string propertyName)
        {
            CodePropertyReferenceExpression mehtod =
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("System.Xml.XmlNodeType"), propertyName);
            return mehtod;
        }

        protected virtual CodeExpressionStatement GetWriteEndElement()
        {
            return new CodeExpressionStatement(
                new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteEndElement"));
        }
        protected virtual CodeExpressionStatement GetReadEndElement()
        {
            return new CodeExpressionStatement(
                new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadEndElement"));
        }

        protected CodeStatement GetWriteStartElement(bool forArrayItem)
        {
            return GetWriteStartElement(GetElementName(forArrayItem), GetNamespace());
        }
        /// <summary>
        /// An element in a foreign namespace is written with the prefix the writer already has for
        /// that namespace plus the explicit namespace. An element in an empty namespace or the
        /// context's target namespace is written by local name only.
        /// </summary>
        protected virtual CodeStatement GetWriteStartElement(string elementName, string elementNamespace)
        {
            List<CodeStatement> ret = new List<CodeStatement>();
            if (!string.IsNullOrEmpty(elementNamespace) && elementNamespace != Context.Current.TargetNamespace)
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteStartElement",
                    new CodeSnippetExpression("Writer.LookupPrefix(\"" + elementNamespace + "\")"), new CodePrimitiveExpression(elementName), new CodePrimitiveExpression(elementNamespace)));
            else
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteStartElement", new CodeSnippetQuotedExpression(elementName)));
        }
        /// <summary>
        /// The reading side follows the same namespace rule as GetWriteStartElement, so written and
        /// read elements match.
        /// </summary>
        protected virtual CodeStatement GetReadStartElement(string elementName, string elementNamespace)
        {
            List<CodeStatement> ret = new List<CodeStatement>();
            if (!string.IsNullOrEmpty(elementNamespace) && elementNamespace != Context.Current.TargetNamespace)
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadStartElement",
                    new CodePrimitiveExpression(elementName), new CodePrimitiveExpression(elementNamespace)));
            else
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadStartElement", new CodePrimitiveExpression(elementName)));
        }

        protected virtual CodeExpressionStatement GetWriteTypeAttribute(string nameSpace, string elementName)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteTypeAttribute", new CodeSnippetQuotedExpression(nameSpace), new CodeSnippetQuotedExpression(elementName)));
        }
        protected virtual CodeExpressionStatement GetWriteArrayTypeAttribute(string nameSpace, string elementName, CodeExpression count)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteArrayTypeAttribute", new CodeSnippetQuotedExpression(nameSpace), new CodeSnippetQuotedExpression(elementName), count));
        }
        protected virtual CodeMethodInvokeExpression GetWriteString(CodeExpression value)
        {
            return new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteString", new CodeExpression[] { value });
        }
        /// <summary>
        /// The namespace argument is passed only for a non-empty namespace that differs from the
        /// target namespace.
        /// </summary>
        protected virtual CodeMethodInvokeExpression GetReadString(CodeExpression value, string elementNamespace)
        {
            if (!string.IsNullOrEmpty(elementNamespace) && elementNamespace != Context.Current.TargetNamespace)
                return new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadElementString", value, new CodePrimitiveExpression(elementNamespace));
            else
                return new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadElementString", value);
        }
        protected virtual CodeMethodInvokeExpression GetGetSerializerWrite(CodeExpression clazzProperty, ClassPropertyInfo p)
        {
            return new CodeMethodInvokeExpression(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("meta" + p.PropertyName), "NewSerializer", clazzProperty), "WriteXml", new CodeSnippetExpression("Writer"));
        }
        protected virtual CodeMethodInvokeExpression GetGetSerializerRead(CodeExpression clazzProperty, ClassPropertyInfo p)
        {
            return new CodeMethodInvokeExpression(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("meta" + p.PropertyName), "NewSerializer", clazzProperty), "ReadXml", new CodeSnippetExpression("Reader"));
        }

        protected virtual CodeMethodInvokeExpression GetCreateTypeInvocationToString(Type cast, string createType, CodeExpression parameter)
        {
            if (cast == null)
                return new CodeMethodInvokeExpression(new CodeObjectCreateExpression(createType, parameter), "ToString");
            else
                return new CodeMethodInvokeExpression(new CodeObjectCreateExpression(createType, new CodeCastExpression(cast, parameter)), "ToString");
        }
        protected virtual CodePropertyReferenceExpression GetCreateTypeInvocationValue(Type cast, string createType, CodeExpression parameter)
        {
            if (cast == null)
                return new CodePropertyReferenceExpression(new CodeObjectCreateExpression(createType, parameter), "Value");
            else
                return new CodePropertyReferenceExpression(new CodeObjectCreateExpression(createType, new CodeCastExpression(cast, parameter)), "Value");
        }
        /// <summary>
        /// A nillable element gets xsi:nil="1". The null third argument leaves the namespace to the
        /// writer's resolution of the "xsi" prefix.
        /// </summary>
        protected virtual CodeStatement GetWriteThrowIfNillableNotAllowed(bool isNillable, string elementname)
        {
            //write nil = true
            if (!isNillable)
            {
                string exceptionLabel = "\"Nullable is not allowed for element : " + elementname + "\"";
                return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(NillableNotAllowedException).FullName, new CodeSnippetExpression(exceptionLabel)));
            }
            else
                return GetWriteNilAttributeString(new CodeSnippetExpression("Writer"));
        }
        protected virtual CodeStatement GetWriteNilAttributeString(CodeSnippetExpression writer)
        {
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(writer, "WriteAttributeString",
                new CodeSnippetQuotedExpression("xsi"), new CodeSnippetQuotedExpression("nil"), new CodeSnippetExpression("null"), new CodeSnippetQuotedExpression("1")));
        }
        #endregion
    }
}
