/*
 * Adds statements to a generated simple type's constructor that check its value against schema
 * facets. AddEnumerations emits one test per enumeration facet, each setting a local annot on a
 * match. It then stores the matched annotation in _annotation, or throws
 * XteeSimpleTypeValidationException when nothing matched. AddRestrictionStatements assigns each
 * restriction facet to a validation member and ends with a call to Validate. The list-type
 * branches inspect the constructor's first parameter, so parameters must be added to the
 * constructor before AddEnumerations runs.
 */
using System;
using System.CodeDom;
using System.Globalization;
using Xtee.CodeDom.CodeStatements;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
    public class SimpleTypeConstructorContent
    {
        
        public void AddEnumerations(CodeConstructor clsConstructor, SimpleTypeClassInfo wrapper)
        {
            // The annot local is declared only when facets exist, as a raw snippet, because every
            // later snippet refers to it by that name.
            if (wrapper.EnumerationFacets.Count > 0)
                clsConstructor.Statements.Add(new CodeExpressionStatement(new CodeSnippetExpression("string annot = null")));
            var type = wrapper.Datatype;
            foreach (System.Xml.Schema.XmlSchemaEnumerationFacet enumerationFacet in wrapper.EnumerationFacets)
            {
                // The app-info text from the facet's annotation becomes the stored annotation,
                // falling back to the facet value itself when it is missing or empty.
                var singleAnnot = XmlSchemaTypeExtensions.FindAppInfo(enumerationFacet.Annotation);
                if (string.IsNullOrEmpty(singleAnnot)) singleAnnot = enumerationFacet.Value;
                // The facet value is written as a C# literal: a typed number for numeric runtime
                // types, Parse of the text for the other non-string ones.
                var facetLiteral = new CodePrimitiveExpression(enumerationFacet.Value).ConvertToString();
                // For facet "5" on an Int32 runtime type the test is "Value == 5"; on a
                // non-numeric, non-string type it is "Value == Parse("5")". ChangeType uses the
                // invariant culture, and a facet text that is not a valid number throws at
                // generation time.
                var singleValueEqualExpression = string.Format("Value == {0}", wrapper.RuntimeType.IsNumeric()
                    ? new CodePrimitiveExpression(Convert.ChangeType(enumerationFacet.Value, wrapper.RuntimeType, CultureInfo.InvariantCulture)).ConvertToString()
                    : "Parse(" + facetLiteral + ")");
                var singleStringValueEqualExpression = string.Format("Value == {0}", facetLiteral);
                // For an IComparable runtime type both tests compare the lowercase constructor
                // parameter value by ToString() rather than the Value property. The unused {0}
                // argument has no effect on the output.
                if (wrapper.RuntimeType == typeof(System.IComparable))
                {
                    singleValueEqualExpression = string.Format("value.ToString() == {1}", typeof(string).FullName, facetLiteral);
                    singleStringValueEqualExpression = string.Format("value.ToString() == {1}", typeof(string).FullName, facetLiteral);
                }
                // For list datatypes whose constructor has no parameters, or whose first parameter
                // is not a string, the test compares the instance's own ToString() with the facet
                // text. A list constructor taking a string keeps the Value-based test.
                if (( type.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count > 0 && clsConstructor.Parameters[0].Type.BaseType != typeof(string).FullName) ||
                    (type.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count == 0))
                {
                    singleValueEqualExpression = string.Format("ToString() == {1}", typeof(string).FullName, facetLiteral);
                    singleStringValueEqualExpression = string.Format("ToString() == {1}", typeof(string).FullName, facetLiteral);
                }
                var singleValueEqualSnippet = new CodeSnippetExpression(singleValueEqualExpression);
                var singleAnnoteSnippet = new CodePrimitiveExpression(singleAnnot);
                // String runtime types compare against the facet value's string literal.
                if (wrapper.RuntimeType.FullName == typeof(string).FullName)
                    singleValueEqualSnippet = new CodeSnippetExpression(singleStringValueEqualExpression);
                // Each facet gets a separate if rather than an else-if, so when several facets
                // match, the annotation of the last matching one is kept.
                var singleAnnotationIfStatement = new CodeConditionStatement(
                    singleValueEqualSnippet,
                    new CodeAssignStatement(new CodeSnippetExpression("annot"), singleAnnoteSnippet)
                    );
                clsConstructor.Statements.Add(singleAnnotationIfStatement);
            }
            if (wrapper.EnumerationFacets.Count > 0)
            {
                // After all facet tests, a non-null annot means some facet matched; the else
                // branch added below throws.
                var statement =
                    new CodeConditionStatement(
                    new CodeSnippetExpression("annot!=null"),
                    new CodeAssignStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_annotation"),
                    new CodeSnippetExpression("annot")));

                var exceptionTypeName = "global::Xtee.Core.Types.XteeSimpleTypeValidationException";
                var errorString = "Enumeration on [{0}] does not allow value : [{1}] ";
                var valueString = "value.ToString()";
                // The doubled quotes in the verbatim string emit the message's quotes, and {0} and
                // {1} stay in the generated call. The generated line looks like throw new
                // ...XteeSimpleTypeValidationException(string.Format("Enumeration on [{0}] does
                // not allow value : [{1}] ", this.GetType().Name,value.ToString()));.
                var exceptionString = string.Format(@"throw new {0}(string.Format(""{1}"", this.GetType().Name,{2}));", exceptionTypeName, errorString, valueString);
                // The offending value follows the same choice as the comparisons. It is the
                // lowercase parameter for IComparable, the Value property otherwise, and the
                // instance's ToString() for the list case below.
                if (wrapper.RuntimeType != typeof(System.IComparable))
                {
                    valueString = "Value.ToString()";
                    exceptionString = string.Format(@"throw new {0}(string.Format(""{1}"", this.GetType().Name,{2}));", exceptionTypeName, errorString, valueString);
                }
                if ((type.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count > 0 && clsConstructor.Parameters[0].Type.BaseType != typeof(string).FullName) ||
                    (type.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count == 0))
                {
                    exceptionString = string.Format(@"throw new {0}(string.Format(""{1}"", this.GetType().Name,{2}));", exceptionTypeName, errorString, "ToString()");
                }
                statement.FalseStatements.Add(
                    new CodeExpressionStatement(
                    new CodeSnippetExpression(exceptionString)));
                clsConstructor.Statements.Add(statement);
            }
        }
        /// <summary>
        /// Only SimpleRestrictionTypeClassInfo wrappers get facet assignments, but every wrapper
        /// gets the trailing Validate call.
        /// </summary>
        public void AddRestrictionStatements(CodeConstructor clsConstructor, SimpleTypeClassInfo wrapper)
        {

            if (wrapper is SimpleRestrictionTypeClassInfo)
            {
                var restrictionWrapper = (SimpleRestrictionTypeClassInfo)wrapper;
                foreach (var facetObject in restrictionWrapper.Facets)
                {
                    var facet = (System.Xml.Schema.XmlSchemaFacet)facetObject;
                    // Computed for every facet but used only by the four min and max bound
                    // branches. Non-numeric types get an unqualified Parse("text") call. Numeric
                    // types get a cast of the parenthesised facet text, so maxInclusive 100 on
                    // Int32 casts (100) to System.Int32.
                    CodeExpression newValueExpr;
                    if (!wrapper.RuntimeType.IsNumeric())
                        newValueExpr = new CodeMethodInvokeExpression(null, "Parse",
                                                                      new CodePrimitiveExpression(facet.Value));
                    else
                        newValueExpr = new CodeCastingExpression(wrapper.RuntimeType.FullName, "(" + facet.Value + ")");
                    if (facet is System.Xml.Schema.XmlSchemaPatternFacet)
                    {
                        // Written as an escaped string literal, so backslashes and quotes in the
                        // regex pattern are kept as they are.
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "Pattern"), new CodePrimitiveExpression(facet.Value)));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaFractionDigitsFacet)
                    {
                        // Length and digit facets are written as raw snippets of the facet text,
                        // so they appear in the generated code as bare integer literals.
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "Komakohti"), new CodeSnippetExpression(facet.Value)));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaLengthFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusVordne"), new CodeSnippetExpression(facet.Value)));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMaxExclusiveFacet)
                    {
                        // Each bound facet assigns the typed newValueExpr to the member named in
                        // its branch, so the stored bound has the runtime type rather than text.
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "VaiksemKui"), newValueExpr));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMaxInclusiveFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "VaiksemVordneKui"), newValueExpr));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMaxLengthFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusVaiksemVordneKui"), new CodeSnippetExpression(facet.Value)));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMinExclusiveFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "SuuremKui"), newValueExpr));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMinInclusiveFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "SuuremVordneKui"), newValueExpr));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaMinLengthFacet)
                    {
                        // The member names are emitted exactly as spelled here, including the õ,
                        // and the generated code compiles only where a member with that exact
                        // spelling exists.
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusSuuremVõrdneKui"), new CodeSnippetExpression(facet.Value)));
                    }
                    else if (facet is System.Xml.Schema.XmlSchemaTotalDigitsFacet)
                    {
                        clsConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "KohtadeArvVõrdne"), new CodeSnippetExpression(facet.Value)));
                    }
                }
            }

            // Appended after the loop, so in the generated constructor Validate runs after every
            // facet member has been set.
            clsConstructor.Statements.Add(
                new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "Validate"));
        }

    }
}
