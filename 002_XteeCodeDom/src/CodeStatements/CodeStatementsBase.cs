/*
 * Generates CodeDom statements and method bodies for the serializer of one generated class, with
 * each instance wrapping one property's metadata (InfoBase, or ElementInfo for an element). The
 * emitted code works through the generated method's Reader or Writer parameter, the entity
 * variable clazz and a per-property metadata variable named meta plus the property name. For an
 * array property, name, namespace, type and nullability lookups move to the array item's element
 * info, and items are addressed as clazz.Prop[x]. Subclasses supply the value parts through the
 * virtual hooks, and the static builders wrap statement lists into overriding ReadXml, WriteXml
 * and attribute methods that each call their base first. For All particle groups, the ReadXml body
 * dispatches from a START label to per-element labels emitted by the element read blocks, which
 * jump back to START.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Xml;
using Xtee.Core;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core.Exceptions;

namespace Xtee.CodeDom.CodeStatements
{
    /// <summary>
    /// Builds the serializer statements that write and read one property (element or attribute) of
    /// a generated class. The subclasses supply the value part for built-in, user-defined, complex
    /// and array types.
    /// </summary>
    public abstract class CodeStatementsBase
    {
        #region Properties
        /// <summary>
        /// Prefix that makes a type name in the generated code resolve from the global namespace,
        /// so it cannot be shadowed by a same-named namespace or nested type. It is a public static
        /// field that can be reassigned, and GetFullTypeName reads it on every call.
        /// </summary>
        public static string GLOBAL = "global::";
        /// <summary>
        /// Metadata of the property being generated. Every expression below reads it, and for
        /// arrays most of them read its ArrayItemElementInfo instead.
        /// </summary>
        protected InfoBase PropertyInfo;
        /// <summary>
        /// Takes the metadata for one element or attribute property; subclasses pass theirs
        /// through.
        /// </summary>
        protected CodeStatementsBase(InfoBase element)
        {
            this.PropertyInfo = element;
        }
        /// <summary>
        /// Null for an attribute.
        /// </summary>
        protected ElementInfo ElementPropertyInfo
        {
            get
            {
                // Uses an as cast, so members such as GetReadStatements, GetWriteStatements and
                // GetElementReadConditionBlock, which dereference it without a check, apply to
                // element properties only.
                return PropertyInfo as ElementInfo;
            }
        }
        /// <summary>
        /// Virtual so a subclass can decide whether the property is handled as an array. The array
        /// redirects in GetNamespace, IsAnonymous, GetFullTypeName, IsNillable and the meta and
        /// access expressions go through this property.
        /// </summary>
        protected virtual bool IsArray
        {
            get
            {
                return PropertyInfo.IsArray;
            }
        }
        #endregion

        #region Expressions

        public string GetNamespace()
        {
            // For an array, the item element's namespace replaces the property's.
            // GetWriteStartElement and GetCreateTypeInvocationValue use it for the tags they emit
            // and read.
            string ns = PropertyInfo.QualifiedName.Namespace;
            if (this.IsArray)
                ns = ElementPropertyInfo.ArrayItemElementInfo.QualifiedName.Namespace;

            return ns;
        }
        public bool IsAnonymous()
        {
            // Anonymity follows the item for an array; GetFullTypeName uses it to decide whether
            // to add the global prefix.
            if (this.IsArray)
                return ElementPropertyInfo.ArrayItemElementInfo.IsAnonymous;
            return PropertyInfo.IsAnonymous;
        }
        public string GetFullTypeName()
        {
            string fullTypeName = PropertyInfo.FullTypeName;
            if (this.IsArray)
            {
                fullTypeName = ElementPropertyInfo.ArrayItemElementInfo.FullTypeName;
            }
            // Anonymous type names are returned unprefixed, and an already prefixed name is not
            // prefixed twice. Example: Foo.Bar becomes global::Foo.Bar, while global::Foo.Bar is
            // returned as is.
            if (fullTypeName.StartsWith(GLOBAL) || IsAnonymous())
                return fullTypeName;
            else
                return GLOBAL + fullTypeName;
        }
        /// <summary>
        /// Array items are indexed with "x", which the surrounding generated loop must declare.
        /// </summary>
        public string GetElementAccessExpression(bool forArrayItem)
        {
            // Produces source text, not a CodeDom reference, and clazz is the entity variable of
            // the generated method. Example: property Items with forArrayItem gives
            // clazz.Items[x].
            string fieldName = "clazz." + PropertyInfo.Name;
            if (forArrayItem) fieldName += "[" + "x" + "]";
            return fieldName;
        }
        public string GetElementName()
        {
            return GetElementName(IsArray);
        }
        public string GetElementName(bool forArrayItem)
        {
            // When there is no array item info, the property's own element name is used even when
            // forArrayItem is true.
            if (forArrayItem && ElementPropertyInfo?.ArrayItemElementInfo != null)
                return ElementPropertyInfo.ArrayItemElementInfo.QualifiedName.Name;
            return PropertyInfo.QualifiedName.Name;
        }
        public bool IsNillable()
        {
            // For an array, the item's nullability decides whether nil items are accepted, not the
            // list's.
            if (IsArray)
                return ElementPropertyInfo.ArrayItemElementInfo.IsNullable;
            return PropertyInfo.IsNullable;
        }
        /// <summary>
        /// The content statements run only when the element is not empty; they read the start
        /// tag, the content and the end tag themselves. An empty element such as &lt;x/&gt; is
        /// skipped.
        /// </summary>
        public CodeStatement[] GetEmptyCheckCondition(CodeStatement[] contentReadStatements)
        {
            List<CodeStatement> result = new List<CodeStatement>();
            // The returned condition has empty true statements and Skip in its else branch, so the
            // content is placed in the true branch: if (Reader.IsEmptyElement == false) { content
            // } else { Reader.Skip(); }.
            CodeConditionStatement ifStatement = GetReaderEmptyElementCheckExpression();
            ifStatement.TrueStatements.AddRange(contentReadStatements);
            result.Add(ifStatement);
            return result.ToArray();
        }
        /// <summary>
        /// For an array item, the path and MinOccurs come from the item element instead of the
        /// property. The description passed on is the path followed by the element name.
        /// </summary>
        public List<CodeStatement> GetElementReadConditionBlock(ParticleType particleType, List<CodeStatement> assignStatements, bool forArrayItem)
        {
            // The property name stays the array property's name even for an item, because the null
            // entries of a nillable item are added to that list.
            string propertyName = this.PropertyInfo.Name;
            string description = this.PropertyInfo.ElementPath;
            decimal MinOccurs = this.ElementPropertyInfo.OccurenceInfo.MinOccurs;
            if (forArrayItem)
            {
                ElementInfo info = this.ElementPropertyInfo.ArrayItemElementInfo;
                description = info.ElementPath;
                MinOccurs = info.OccurenceInfo.MinOccurs;
            }
            string elementName = GetElementName(forArrayItem);

            List<CodeStatement> result = new List<CodeStatement>();
            // The description is the path with the element name appended directly and no separator
            // added, so path P and name N give PN. This text is what the generated exceptions
            // carry.
            result.AddRange(GetElementReadConditionBlock(elementName, propertyName, assignStatements, IsNillable(), particleType, MinOccurs, description + elementName, forArrayItem));
            return result;
        }
        private static IEnumerable<CodeStatement> GetElementReadConditionBlock(string elementName, string propertyName, List<CodeStatement> assignStatements, bool isNillable, ParticleType particleType, decimal occurs, string description, bool forArrayItem)
        {
            List<CodeStatement> result = new List<CodeStatement>();

            // Non-nillable: a nil element throws NillableNotAllowedException before the
            // assignments run. Otherwise the assignments follow unconditionally.
            if (!isNillable)
            {
                result.Add(new CodeConditionStatement(GetReaderMethod("IsElementNil"), GetNillableNotAllowedStatement(description)));
                result.AddRange(assignStatements);
            }
            else
            {
                // Nillable: the assignments run only when the element is not nil. A nil element is
                // skipped, and for an array item a null entry is added first so the list keeps one
                // entry for each item element.
                List<CodeStatement> falseStatement = new List<CodeStatement>();
                if (forArrayItem)
                    falseStatement.Add(GetAddNullToArray(propertyName));
                falseStatement.Add(new CodeExpressionStatement(GetReaderMethod("Skip")));
                result.Add(new CodeConditionStatement(GetIsElementNil(), assignStatements.ToArray(), falseStatement.ToArray()));
            }
            // For non-All groups, an optional element (occurs 0) returns without a name check
            // here. For a non-array sequence or choice member, GetReadStatements wraps the block
            // in its own LocalName test. A required element is read only when the reader's
            // LocalName matches. Any other name throws UnExpectedElementException with the path
            // and the actual LocalName.
            if (particleType != ParticleType.All)
            {
                if (occurs == 0)
                    return result;

                return new List<CodeStatement>(new CodeStatement[] {
                    new CodeConditionStatement(GetReaderLocalNameEquals(elementName),result.ToArray()
                    ,new CodeStatement[] { GetUnexpectedElementException(description) }
                    )});
            }
            else
            {
                // In an All group, each non-array block gets a label made from its name with dots
                // removed, the same form GetXmlReadMethodBody uses for its goto targets. It ends
                // with goto START so the dispatcher can pick the next element. Both sides must
                // mangle names the same way or the jump has no target. Example: element a.b gets
                // label ab. Array items in an All group get neither label nor goto.
                if (!forArrayItem)
                {
                    result.Insert(0, new CodeLabeledStatement(elementName.Replace(".", "")));
                    result.Add(new CodeGotoStatement("START"));
                }
                return result;
            }
        }
        private static CodeBinaryOperatorExpression GetReaderLocalNameEquals(string elementName)
        {
            return new CodeBinaryOperatorExpression(GetReaderProperty("LocalName"), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(elementName));
        }
        private static CodeThrowExceptionStatement GetUnexpectedElementException(string description)
        {
            // Generated as new global::<type>(description, Reader.LocalName), so the exception
            // carries both the expected path and the name actually found.
            return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(UnExpectedElementException).FullName, new CodeExpression[]{
                new CodePrimitiveExpression(description),
                    new CodeSnippetExpression("Reader.LocalName")}));
        }
        private static CodeExpressionStatement GetAddNullToArray(string propertyName)
        {
            // Generated as clazz.Prop.Add(null).
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("clazz"), propertyName), "Add", new CodeExpression[] { new CodePrimitiveExpression(null) }));
        }
        private static CodeBinaryOperatorExpression GetIsElementNil()
        {
            // Compares with false rather than negating, which gives Reader.IsElementNil() == false
            // in the generated code.
            return new CodeBinaryOperatorExpression(GetReaderMethod("IsElementNil"), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(false));
        }
        private static CodeStatement GetNillableNotAllowedStatement(string description)
        {
            return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(NillableNotAllowedException).FullName, new CodeExpression[]{
                        new CodePrimitiveExpression(description)}));
        }
        public CodeMethodInvokeExpression CallEntityConstructor()
        {
            // Calls NewEntity<T>() on the meta variable declared by
            // GetTypeMapItemReaderAssignmentStatement, so that declaration must be emitted earlier
            // in the same generated scope.
            return new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("meta" + PropertyInfo.Name), "NewEntity<" + GetFullTypeName() + ">");
        }
        public CodeStatement GetTypeMapItemReaderAssignmentStatement()
        {
            // The metadata lookup key is the qualified name from GetElementQualifiedName, taken
            // from the item when the property is an array.
            XmlQualifiedName typeName = GetElementQualifiedName(IsArray);
            CodeMethodInvokeExpression meta = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "GetMetaData<" + GetFullTypeName() + ">", new CodeExpression[] { new CodeSnippetExpression("Reader"), new CodePrimitiveExpression(typeName.Name), new CodePrimitiveExpression(typeName.Namespace) });
            // Declares SerializationMetadata meta<Property> = this.GetMetaData<T>(Reader, name,
            // namespace). CallEntityConstructor and GetCreateSerializerStatement refer to this
            // variable by the same name.
            return new CodeVariableDeclarationStatement("global::Xtee.Core.SerializationMetadata", "meta" + PropertyInfo.Name, meta);
        }
        public CodeStatement GetTypeMapItemWriterAssignmentStatement()
        {
            // On the write side, the metadata comes from the current value itself (clazz.Prop, or
            // clazz.Prop[x] for an array) rather than from a type name.
            CodeMethodInvokeExpression meta = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "GetMetaData", new CodeExpression[] { GetElementAccessExpressionStatement() });
            return new CodeVariableDeclarationStatement("global::Xtee.Core.SerializationMetadata", "meta" + PropertyInfo.Name, meta);
        }
        public CodeConditionStatement GetReaderEmptyElementCheckExpression()
        {
            return new CodeConditionStatement(new CodeBinaryOperatorExpression(GetReaderProperty("IsEmptyElement"), CodeBinaryOperatorType.IdentityEquality, new CodePrimitiveExpression(false)), new CodeStatement[] { }, new[] { new CodeExpressionStatement(GetReaderMethod("Skip")) });
        }
        protected virtual CodeConditionStatement GetNillabilityCondition(CodeStatement[] trueStatements)
        {
            string fieldName = PropertyInfo.Name;
            // Generated as if (clazz.Prop!=null) { trueStatements } else { ... }. The else branch
            // throws for a non-nillable element and writes xsi:nil for a nillable one.
            return new CodeConditionStatement(GetElementNotEqualsNull(IsArray), trueStatements,
                new CodeStatement[] {
                    GetWriteThrowIfNillableNotAllowed(IsNillable(),fieldName) });
        }

        /// <summary>
        /// The name under which the type's serializer is registered: the schema type name, or for
        /// an anonymous type the element path joined to the element name (the nested serializer's
        /// XmlType Name, its DeclarationPath) in the namespace of the outermost containing class.
        /// </summary>
        public XmlQualifiedName GetElementQualifiedName(bool forArrayItem)
        {
            InfoBase info = forArrayItem ? ElementPropertyInfo.ArrayItemElementInfo : PropertyInfo;
            if (!info.IsAnonymous)
                return info.SchemaTypeName;

            SchemaObjectClassInfo container = PropertyInfo.Owner;
            while (container.NestContainer != null)
                container = container.NestContainer;
            return new XmlQualifiedName(info.ElementPath + info.QualifiedName.Name, container.NameInfo.QualifiedName.Namespace);
        }
        public CodeSnippetExpression GetElementAccessExpressionStatement()
        {
            // Indexed with x when IsArray is set, so for an array the snippet is only valid inside
            // the generated item loop.
            string fieldName = GetElementAccessExpression(IsArray);
            return new CodeSnippetExpression(fieldName);
        }
        public static CodeMemberMethod GetWriteXmlAttributesMethodBody(List<CodeStatement> writeStatements)
        {
            return GetMethodBody("WriteXmlAttributes", typeof(IXteeXmlWriter), "Writer", writeStatements);
        }
        public static CodeMemberMethod GetXmlWriteMethodBody(List<CodeStatement> writeStatements)
        {
            return GetMethodBody("WriteXml", typeof(IXteeXmlWriter), "Writer", writeStatements);
        }
        public static CodeMemberMethod GetReadXmlAttributesBody(List<CodeStatement> readStatements)
        {
            return GetMethodBody("ReadXmlAttributes", typeof(IXteeXmlReader), "Reader", readStatements);
        }
        /// <summary>
        /// An override that calls the base method with its one parameter first, then runs the
        /// statements.
        /// </summary>
        private static CodeMemberMethod GetMethodBody(string name, Type parameterType, string parameterName, List<CodeStatement> statements)
        {
            CodeMemberMethod method = new CodeMemberMethod();
            method.Name = name;
            method.Attributes = MemberAttributes.Override | MemberAttributes.Public;
            // The parameter is named Reader or Writer, the name that every generated snippet in
            // this class refers to, so the method and the statements placed in it must agree on
            // it.
            method.Parameters.Add(new CodeParameterDeclarationExpression("global::" + parameterType.FullName, parameterName));
            method.Statements.Add(new CodeExpressionStatement(
                    new CodeMethodInvokeExpression(
                        new CodeBaseReferenceExpression(), name,
                            new CodeExpression[] { new CodeSnippetExpression(parameterName) })));

            method.Statements.AddRange(statements.ToArray());
            return method;
        }
        public static CodeMemberMethod GetXmlReadMethodBody(List<CodeStatement> readStatements, ParticleType particleType, List<string> elements)
        {
            List<CodeStatement> startStatements = new List<CodeStatement>();

            // For an All group, the body starts with a dispatcher: START: if (Reader.LocalName ==
            // "e1") goto e1; else if (Reader.LocalName == "e2") goto e2; ... else return;. The
            // element blocks in readStatements carry the matching labels and end with goto START.
            // This lets elements be read in whatever order they appear, and the method returns at
            // the first name not in the list.
            if (particleType == ParticleType.All)
            {
                CodeConditionStatement elemCond = null;
                CodeConditionStatement lastElemCond = null;
                foreach (string elemName in elements)
                {
                    // elemCond is null only on the first pass, so the START label and the
                    // outermost condition are emitted once. Each later condition is nested in the
                    // previous condition's else branch.
                    bool isFirstElement = elemCond == null;
                    elemCond = new CodeConditionStatement(
                        new CodeBinaryOperatorExpression(
                                            new CodeSnippetExpression("Reader.LocalName"), CodeBinaryOperatorType.IdentityEquality,
                                            new CodePrimitiveExpression(elemName)), new CodeStatement[] { });
                    string elemLabel = elemName.Replace(".", "");
                    elemCond.TrueStatements.Add(new CodeGotoStatement(elemLabel));
                    if (isFirstElement)
                    {
                        startStatements.Add(new CodeLabeledStatement("START"));
                        startStatements.Add(elemCond);
                        lastElemCond = elemCond;
                        // With a single element, no later pass exists to attach the return to, so
                        // it goes on the first condition.
                        if (elements.Count == 1)
                        {
                            elemCond.FalseStatements.Add(new CodeMethodReturnStatement());
                        }
                    }
                    else
                    {
                        lastElemCond.FalseStatements.Add(elemCond);
                        lastElemCond = elemCond;
                        // The final return is attached where the dot-stripped label equals the
                        // last element's. Example with elements a.b and c: START: if
                        // (LocalName=="a.b") goto ab; else if (LocalName=="c") goto c; else
                        // return;.
                        if (elemLabel == elements[elements.Count - 1].Replace(".", ""))
                        {
                            elemCond.FalseStatements.Add(new CodeMethodReturnStatement());
                        }
                    }
                }
            }
            // Every branch of the dispatcher ends in a goto or a return, so control reaches the
            // labeled blocks only through a goto. With an empty element list or a non-All group,
            // the body holds just the read statements.
            startStatements.AddRange(readStatements);
            return GetMethodBody("ReadXml", typeof(IXteeXmlReader), "Reader", startStatements);
        }
        public virtual CodeStatement[] GetValueWriteStatements()
        {
            // Empty by default; subclasses return the statements that write the property's value.
            return new CodeStatement[] { };
        }
        /// <summary>
        /// Start and end tags are omitted for a non-array property that is a repeated element
        /// without a wrapper (IsSpecialArray), and only its content is written. Array items
        /// always get their own tags. An optional non-special, non-array property is wrapped in a
        /// not-null check, so a null value writes no element at all.
        /// </summary>
        public IEnumerable<CodeStatement> GetWriteStatements(bool forArrayItem)
        {
            bool isSpecialArray = ElementPropertyInfo.IsSpecialArray;
            List<CodeStatement> ret = new List<CodeStatement>();
            if (forArrayItem || !isSpecialArray)
                ret.Add(GetWriteStartElement(forArrayItem));
            // The content comes from the subclass through GetTypeContentWriteStatement and is
            // placed between the start and end tags when those are emitted.
            ret.AddRange(GetTypeContentWriteStatement());

            if (forArrayItem || !isSpecialArray)
                ret.Add(GetWriteEndElement());

            // Example: an optional single element Note gives if (clazz.Note!=null) {
            // WriteStartElement; content; WriteEndElement; }.
            if (!forArrayItem && !isSpecialArray && ElementPropertyInfo.OccurenceInfo.MinOccurs == 0)
                return new List<CodeStatement>() { new CodeConditionStatement(GetElementNotEqualsNull(IsArray), ret.ToArray()) };
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Writes the attribute as Writer.WriteAttributeString(prefix, name, namespace, text). A
        /// required attribute that is null throws AttributeRequiredException; an optional one is
        /// left out.
        /// </summary>
        public IEnumerable<CodeStatement> GetWriteXmlAttributesStatements()
        {
            string ns = PropertyInfo.QualifiedName.Namespace;
            CodeExpression text = GetTextExpression();
            // The prefix is looked up at run time with Writer.LookupPrefix on the attribute's
            // namespace, and the local name comes from GetElementName(false), so an attribute
            // never uses array item names.
            CodeStatement write = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteAttributeString",
                new CodeSnippetExpression("Writer.LookupPrefix(" + new CodePrimitiveExpression(ns).ConvertToString() + ")"), new CodePrimitiveExpression(GetElementName(false)), new CodePrimitiveExpression(ns), text));

            if (!PropertyInfo.IsRequired)
                return new List<CodeStatement>() { new CodeConditionStatement(GetElementNotEqualsNull(false), write) };
            // A required attribute emits an unconditional null check that throws, followed by the
            // write itself.
            return new List<CodeStatement>() {
                new CodeConditionStatement(new CodeSnippetExpression(GetElementAccessExpression(false) + "==null"), GetAttributeRequiredStatement()),
                write };
        }

        /// <summary>
        /// Reads the attribute with Reader.GetAttribute(name, namespace) into val_&lt;Property&gt;
        /// and assigns it when present; a missing required attribute throws
        /// AttributeRequiredException.
        /// </summary>
        public IEnumerable<CodeStatement> GetReadXmlAttributesStatements()
        {
            string variable = "val_" + PropertyInfo.Name;
            // The string returned by GetAttribute is converted through GetValueExpression, and the
            // assignment runs only when that string is not null.
            CodeExpression value = GetValueExpression(new CodeVariableReferenceExpression(variable));
            CodeConditionStatement assign = new CodeConditionStatement(
                new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression(variable), CodeBinaryOperatorType.IdentityInequality, new CodePrimitiveExpression(null)),
                new CodeAssignStatement(GetElementAccessExpressionStatement(), value));
            if (PropertyInfo.IsRequired)
                assign.FalseStatements.Add(GetAttributeRequiredStatement());

            return new List<CodeStatement>() {
                new CodeVariableDeclarationStatement(typeof(string), variable, new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "GetAttribute",
                    new CodePrimitiveExpression(GetElementName(false)), new CodePrimitiveExpression(PropertyInfo.QualifiedName.Namespace))),
                assign };
        }

        /// <summary>
        /// The value as text: through the Xsd wrapper of a built-in type, else the simple type's
        /// own ToString.
        /// </summary>
        private CodeExpression GetTextExpression()
        {
            CodeSnippetExpression access = GetElementAccessExpressionStatement();
            // Example: for a built-in type with runtime type R this gives new
            // T((R)clazz.Prop).ToString(), and for a generated simple type it gives
            // clazz.Prop.ToString().
            return PropertyInfo.TypeInfo.IsBuiltIn()
                ? GetCreateTypeInvocationToString(PropertyInfo.TypeInfo.RuntimeType, GetFullTypeName(), access)
                : new CodeMethodInvokeExpression(access, "ToString");
        }

        private CodeExpression GetValueExpression(CodeExpression text)
        {
            // Conversion from text: a built-in wrapper is constructed from the string and its
            // Value taken, giving new T(text).Value. A generated simple type is constructed from
            // the string and assigned as it is.
            return PropertyInfo.TypeInfo.IsBuiltIn()
                ? new CodePropertyReferenceExpression(new CodeObjectCreateExpression(GetFullTypeName(), text), "Value")
                : new CodeObjectCreateExpression(GetFullTypeName(), text);
        }

        /// <summary>
        /// The text of a simple-content type with attributes (SimpleContentInfo), written between
        /// its element's tags unless null.
        /// </summary>
        public CodeStatement GetWriteTextStatement()
        {
            // Generated as if (clazz.Prop!=null) Writer.WriteString(text);, where the access is
            // never indexed.
            return new CodeConditionStatement(GetElementNotEqualsNull(false), new CodeExpressionStatement(GetWriteString(GetTextExpression())));
        }

        /// <summary>
        /// Reads the text that follows the start tag; an element with no text leaves the value
        /// unset and the reader on the end tag.
        /// </summary>
        public CodeStatement GetReadTextStatement()
        {
            // Generated as if (Reader.NodeType != System.Xml.XmlNodeType.EndElement) clazz.Prop =
            // <value from Reader.Value>; else Reader.Read();. The true branch assigns without
            // moving the reader, and only the else branch advances it.
            return new CodeConditionStatement(
                new CodeBinaryOperatorExpression(GetReaderProperty("NodeType"), CodeBinaryOperatorType.IdentityInequality, GetXmlNodeTypeProperty("EndElement")),
                new CodeAssignStatement(GetElementAccessExpressionStatement(), GetValueExpression(GetReaderProperty("Value"))),
                new CodeExpressionStatement(GetReaderMethod("Read")));
        }

        private CodeStatement GetAttributeRequiredStatement()
        {
            // The exception text is the element path followed directly by the attribute name.
            return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(AttributeRequiredException).FullName,
                new CodePrimitiveExpression(PropertyInfo.ElementPath + GetElementName(false))));
        }

        public CodeSnippetExpression GetElementNotEqualsNull(bool forArrayItem)
        {
            // Source text clazz.Prop!=null, or clazz.Prop[x]!=null for an array item. The item
            // form only compiles inside the generated loop that declares x.
            return new CodeSnippetExpression(GetElementAccessExpression(forArrayItem) + "!=null");
        }
        public virtual List<CodeStatement> GetTypeContentWriteStatement()
        {
            return new List<CodeStatement>();
        }
        /// <summary>
        /// MinOccurs is taken from the array item when the property is an array. For an optional
        /// non-array element in a sequence or a choice, the read runs only when the reader is on
        /// that element's name; of a choice's alternatives only the one present is read. Optional
        /// arrays and All members get no outer name test here.
        /// </summary>
        public virtual IEnumerable<CodeStatement> GetReadStatements(ParticleType particleType)
        {
            // Required elements in any group are passed straight through GetTypeReadStatements
            // with no outer test; their name check, if any, comes from
            // GetElementReadConditionBlock.
            decimal MinOccurs = ElementPropertyInfo.OccurenceInfo.MinOccurs;
            if (IsArray)
                MinOccurs = ElementPropertyInfo.ArrayItemElementInfo.OccurenceInfo.MinOccurs;

            List<CodeStatement> ret = new List<CodeStatement>();
            if (MinOccurs == 0)
            {
                // The switch has no default case, so an optional element under any other particle
                // type produces an empty list.
                switch (particleType)
                {
                    case ParticleType.Sequence:
                    case ParticleType.Choice:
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
            // Emits Reader.<name>() with no arguments, for use as an expression or wrapped in a
            // statement.
            return
                new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeVariableReferenceExpression("Reader"), name)
                    );
        }

        protected static CodePropertyReferenceExpression GetReaderProperty(string propertyName)
        {
            return
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Reader"), propertyName);
        }
        protected static CodePropertyReferenceExpression GetXmlNodeTypeProperty(string propertyName)
        {
            return
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("System.Xml.XmlNodeType"), propertyName);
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

        /// <summary>
        /// The owner class decides whether the element is written and read with its namespace
        /// (qualified) or by local name only.
        /// </summary>
        private bool NeedsPrefix(string elementNamespace, bool forArrayItem)
        {
            return PropertyInfo.Owner.PropertyNeedsPrefix(elementNamespace, forArrayItem, ElementPropertyInfo);
        }

        protected CodeStatement GetWriteStartElement(bool forArrayItem)
        {
            return GetWriteStartElement(GetElementName(forArrayItem), GetNamespace(), forArrayItem);
        }
        /// <summary>
        /// A qualified element is written with the prefix the writer already has for its
        /// namespace plus the explicit namespace; any other is written by local name only.
        /// </summary>
        protected virtual CodeStatement GetWriteStartElement(string elementName, string elementNamespace, bool forArrayItem)
        {
            // Example for a qualified element: Writer.WriteStartElement(Writer.LookupPrefix("ns"),
            // "name", "ns"); otherwise Writer.WriteStartElement("name").
            if (NeedsPrefix(elementNamespace, forArrayItem))
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteStartElement",
                    new CodeSnippetExpression("Writer.LookupPrefix(" + new CodePrimitiveExpression(elementNamespace).ConvertToString() + ")"), new CodePrimitiveExpression(elementName), new CodePrimitiveExpression(elementNamespace)));
            else
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteStartElement", new CodePrimitiveExpression(elementName)));
        }
        protected virtual CodeStatement GetReadStartElement(string elementName, string elementNamespace, bool forArrayItem)
        {
            // Mirrors GetWriteStartElement: ReadStartElement(name, ns) for a qualified element and
            // ReadStartElement(name) otherwise. Reading therefore checks the namespace only where
            // writing emitted one.
            if (NeedsPrefix(elementNamespace, forArrayItem))
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadStartElement",
                    new CodePrimitiveExpression(elementName), new CodePrimitiveExpression(elementNamespace)));
            else
                return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadStartElement", new CodePrimitiveExpression(elementName)));
        }

        protected virtual CodeMethodInvokeExpression GetWriteString(CodeExpression value)
        {
            // Generated as Writer.WriteString(value).
            return new CodeMethodInvokeExpression(new CodeSnippetExpression("Writer"), "WriteString", new CodeExpression[] { value });
        }
        /// <summary>
        /// The namespace argument is passed only for a qualified element.
        /// </summary>
        protected virtual CodeMethodInvokeExpression GetReadString(CodeExpression value, string elementNamespace, bool forArrayItem)
        {
            if (NeedsPrefix(elementNamespace, forArrayItem))
                return new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadElementString", value, new CodePrimitiveExpression(elementNamespace));
            else
                return new CodeMethodInvokeExpression(new CodeSnippetExpression("Reader"), "ReadElementString", value);
        }
        protected virtual CodeMethodInvokeExpression GetCreateSerializerStatement(CodeExpression clazzProperty, InfoBase p)
        {
            // Generated as meta<Name>.NewSerializer(value), using the name of p rather than
            // PropertyInfo. It relies on the matching meta variable having been declared earlier.
            return new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("meta" + p.Name), "NewSerializer", clazzProperty);
        }
        protected virtual CodeStatement GetWriteXmlAttributesStatement(string serializerVariableName)
        {
            return GetSerializerCall(serializerVariableName, "WriteXmlAttributes", "Writer");
        }
        protected virtual CodeStatement GetWriteXmlStatement(string serializerVariableName)
        {
            return GetSerializerCall(serializerVariableName, "WriteXml", "Writer");
        }
        protected virtual CodeStatement GetReadXmlAttributesStatement(string serializerVariableName)
        {
            return GetSerializerCall(serializerVariableName, "ReadXmlAttributes", "Reader");
        }
        protected virtual CodeStatement GetReadXmlStatement(string serializerVariableName)
        {
            return GetSerializerCall(serializerVariableName, "ReadXml", "Reader");
        }
        private static CodeStatement GetSerializerCall(string serializerVariableName, string methodName, string argument)
        {
            // Generated as serializer.Method(Reader) or serializer.Method(Writer), passing the
            // generated method's own parameter on to the nested serializer.
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(serializerVariableName), methodName, new CodeSnippetExpression(argument)));
        }

        protected virtual CodeMethodInvokeExpression GetCreateTypeInvocationToString(Type cast, string createType, CodeExpression parameter)
        {
            // Without a runtime type, the value goes straight to the constructor; with one, it is
            // cast to that type first.
            if (cast == null)
                return new CodeMethodInvokeExpression(new CodeObjectCreateExpression(createType, parameter), "ToString");
            else
                return new CodeMethodInvokeExpression(new CodeObjectCreateExpression(createType, new CodeCastExpression(cast, parameter)), "ToString");
        }
        /// <summary>
        /// new &lt;typeName&gt;(Reader.ReadElementString(elementName[, namespace])), and its .Value
        /// for a built-in wrapper; a generated simple type is itself the property's value.
        /// </summary>
        protected virtual CodeExpression GetCreateTypeInvocationValue(string typeName, string elementName, bool forArrayItem)
        {
            CodeExpression create = new CodeObjectCreateExpression(typeName, GetReadString(new CodePrimitiveExpression(elementName), GetNamespace(), forArrayItem));
            // The type comes from the item when reading an array item, while the namespace from
            // GetNamespace follows IsArray.
            TypeInfo typeInfo = forArrayItem ? ElementPropertyInfo.ArrayItemElementInfo.TypeInfo : PropertyInfo.TypeInfo;
            return typeInfo.IsBuiltIn() ? new CodePropertyReferenceExpression(create, "Value") : create;
        }
        protected virtual CodeStatement GetWriteThrowIfNillableNotAllowed(bool isNillable, string elementname)
        {
            //write nil = true
            if (!isNillable)
            {
                // Unlike the read side, which passes the element path, this message carries only
                // the property name passed in as elementname.
                return new CodeThrowExceptionStatement(new CodeObjectCreateExpression("global::" + typeof(NillableNotAllowedException).FullName, new CodePrimitiveExpression("Nullable is not allowed for element : " + elementname)));
            }
            else
                return GetWriteNilAttributeString(new CodeSnippetExpression("Writer"));
        }
        protected virtual CodeStatement GetWriteNilAttributeString(CodeSnippetExpression writer)
        {
            // Emits Writer.WriteAttributeString with xsi, nil, a null namespace and 1 as its four
            // arguments; the first, second and fourth are built with CodeSnippetQuotedExpression.
            return new CodeExpressionStatement(new CodeMethodInvokeExpression(writer, "WriteAttributeString",
                new CodeSnippetQuotedExpression("xsi"), new CodeSnippetQuotedExpression("nil"), new CodeSnippetExpression("null"), new CodeSnippetQuotedExpression("1")));
        }
        #endregion
    }
}
