/*
 * Builds CodeDOM statements for the constructor of a generated simple-type class from XML Schema
 * facets. AddEnumerations emits one check per enumeration facet that compares the constructed
 * value with the facet. The matching facet's appinfo title, or its literal value, is kept in a
 * generated local `annot`, and the constructor throws a validation exception when no facet
 * matched. AddRestrictionStatements turns each other facet into a property assignment on the
 * generated object and always ends with a call to Validate. Both methods only append to the
 * constructor's statement list, so the order in which a caller invokes them is the order of the
 * generated code.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Xml.Schema;
using Microsoft.CSharp;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;

namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    /// <summary>
    /// Genereeritava enumeration klasside constructorite (sh oluliste piirangu élementide sätete järgi) sisu tegemise abided
    /// </summary>
    public class SimpleTypeConstructorContent
    {           
        /// <summary>
        /// enumeration faceti järgi väärtuste defineerimise loogika  
        /// </summary>
        /// <param name="clsConstructor"></param>
        /// <param name="wrapper"></param>
        public void AddEnumerations(CodeConstructor clsConstructor, SimpleTypeClassInfo wrapper)
        {
            // The local is declared only when facets exist, because every statement emitted below
            // refers to it; with no enumeration facets the method adds nothing at all.
            if (wrapper.EnumerationFacets.Count > 0) clsConstructor.Statements.Add(new CodeExpressionStatement(new CodeSnippetExpression("string annot = null")));
            XmlSchemaDatatype datatype = wrapper.Datatype;
            
            foreach (XmlSchemaEnumerationFacet facet in wrapper.EnumerationFacets)
            {
                // The label falls back to the raw facet value when the annotation yields no text,
                // since GetAppinfo returns an empty string for a null or empty annotation.
                string enumAnnotation = AnnotationHelper.GetAppinfo(facet.Annotation);
                if(string.IsNullOrEmpty(enumAnnotation))enumAnnotation =  facet.Value ;
                // The default test inserts the facet value unquoted, so a numeric facet "5" yields
                // `Value == 5`; the quoted variant on the next lines is for string-valued types.
                string enumTestCondition = string.Format("Value == {0}", facet.Value);
                // Renders the value as an escaped C# string literal, so abc becomes "abc" with
                // quotes, and quotes or backslashes inside a facet can't break the generated
                // source.
                string facetLiteral = ToStringLiteral(facet.Value);
                string enumTestConditionString = string.Format("Value == {0}", facetLiteral);
                // For IComparable-typed classes both variants compare the constructor parameter
                // `value` as text with the quoted literal.
                if (wrapper.RuntimeType == typeof(System.IComparable))
                {
                    enumTestCondition = string.Format("value.ToString() == {1}" , typeof(string).FullName, facetLiteral);
                    enumTestConditionString = string.Format("value.ToString() == {1}", typeof(string).FullName, facetLiteral);
                }
                // List datatypes compare the whole object's ToString() with the literal when the
                // constructor has no parameter or a non-string one; this runs after the
                // IComparable case and overrides it.
                if ((datatype.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count > 0 && clsConstructor.Parameters[0].Type.BaseType != "System.String")
                    || (datatype.ToString() == "System.Xml.Schema.Datatype_List"  && clsConstructor.Parameters.Count == 0))
                {
                    enumTestCondition = string.Format("ToString() == {1}", typeof(string).FullName, facetLiteral);
                    enumTestConditionString = string.Format("ToString() == {1}", typeof(string).FullName, facetLiteral);
                }
                CodeSnippetExpression enumConditionExpression = new CodeSnippetExpression(enumTestCondition);
                CodePrimitiveExpression enumAnnotationExpression = new CodePrimitiveExpression(enumAnnotation);
                
                // For string runtime types the quoted variant of whichever form was chosen above
                // replaces the unquoted one.
                if (wrapper.RuntimeType.FullName == "System.String") enumConditionExpression =new CodeSnippetExpression(enumTestConditionString);
                // Each facet becomes a separate if, not an else-if chain, so if two facets match,
                // the later facet's label is the one left in annot.
                CodeConditionStatement cce = new CodeConditionStatement(enumConditionExpression,
                    new CodeAssignStatement(
                            new CodeSnippetExpression("annot"),
                            enumAnnotationExpression
                        )
                    );
                clsConstructor.Statements.Add(cce);
            }
            // After all facet checks, a matched value stores its label in this._annotation; the
            // else branch added below covers the no-match case.
            if (wrapper.EnumerationFacets.Count > 0)
            {
                CodeSnippetExpression enumConditionExpression = new CodeSnippetExpression("annot!=null");
                CodeConditionStatement cce = new CodeConditionStatement(enumConditionExpression,
                    new CodeAssignStatement(
                            new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),"_annotation"),
                            new CodeSnippetExpression("annot")
                        )
                    );
                // The message shows the rejected value in the same form as the comparison: the
                // parameter `value` for IComparable types, the Value property otherwise, and the
                // object's ToString() for list types.
                String enumExceptionThrow = "throw new global::Xtee.Core.Types.XteeSimpleTypeValidationException(string.Format(\"Enumeration on [{0}] does not allow value : [{1}] \", this.GetType().Name,value.ToString()));";
                if (wrapper.RuntimeType != typeof(System.IComparable))
                {
                    enumExceptionThrow = "throw new global::Xtee.Core.Types.XteeSimpleTypeValidationException(string.Format(\"Enumeration on [{0}] does not allow value : [{1}] \", this.GetType().Name,Value.ToString()));";
                }
                if ((datatype.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count > 0 && clsConstructor.Parameters[0].Type.BaseType != "System.String")
                || (datatype.ToString() == "System.Xml.Schema.Datatype_List" && clsConstructor.Parameters.Count == 0))
                {
                     enumExceptionThrow ="throw new global::Xtee.Core.Types.XteeSimpleTypeValidationException(string.Format(\"Enumeration on [{0}] does not allow value : [{1}] \", this.GetType().Name,ToString()));";
                }
                // The throw sits in FalseStatements, so it runs only when no facet check assigned
                // annot.
                cce.FalseStatements.Add(new CodeExpressionStatement(new CodeSnippetExpression(enumExceptionThrow)));
                clsConstructor.Statements.Add(cce);
            }
        }

        /// <summary>
        /// Only restriction-based class info contributes facet assignments; any other wrapper still
        /// gets the trailing Validate call.
        /// </summary>
        public void AddRestrictionStatements(CodeConstructor clsConstructor, SimpleTypeClassInfo wrapper)
        {
            if (wrapper is SimpleRestrictionTypeClassInfo)
            {
                SimpleRestrictionTypeClassInfo resType = (SimpleRestrictionTypeClassInfo)wrapper;
                // Facet kinds without a branch below, such as enumeration, add no statement here;
                // enumerations are handled by AddEnumerations.
                foreach (var facetObject in resType.Facets)
                {
                    // The explicit cast throws InvalidCastException if the collection holds
                    // anything that is not an XmlSchemaFacet.
                    XmlSchemaFacet facet = (XmlSchemaFacet)facetObject;
                    if (facet is XmlSchemaPatternFacet)
                    {
                        // Pattern is the only facet emitted as a quoted string primitive; all the
                        // others are inserted verbatim as code snippets.
                        clsConstructor.Statements.Add(
                            new CodeAssignStatement(
                                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "Pattern"),
                                new CodePrimitiveExpression(facet.Value)
                                )
                           );
                    }
                    else if (facet is XmlSchemaFractionDigitsFacet)
                    {
                        // Digit and length counts are inserted as raw text, so fractionDigits "2"
                        // emits `this.Komakohti = 2;`.
                        clsConstructor.Statements.Add(
                            new CodeAssignStatement(
                                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "Komakohti"),
                                new CodeSnippetExpression(facet.Value)
                                )
                           );
                    }
                    else if (facet is XmlSchemaLengthFacet)
                    {
                        clsConstructor.Statements.Add(
                            new CodeAssignStatement(
                                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusVordne"),
                                new CodeSnippetExpression(facet.Value)
                                )
                           );
                    }
                    else if (facet is XmlSchemaMaxExclusiveFacet)
                    {
                        // Bounds are cast to the runtime type so the literal compiles against it;
                        // maxExclusive 100 on System.Decimal emits `this.VaiksemKui =
                        // (System.Decimal)(100);`.
                        clsConstructor.Statements.Add(
                            new CodeAssignStatement(
                                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "VaiksemKui"),
                                new CodeSnippetExpression("(" + wrapper.RuntimeType.FullName + ")(" + facet.Value + ")")
                                )
                           );
                    }
                    else if (facet is XmlSchemaMaxInclusiveFacet)
                    {
                        clsConstructor.Statements.Add(
                           new CodeAssignStatement(
                               new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "VaiksemVordneKui"),
                               new CodeSnippetExpression("(" + wrapper.RuntimeType.FullName + ")(" + facet.Value + ")")
                               )
                          );
                    }
                    else if (facet is XmlSchemaMaxLengthFacet)
                    {
                        clsConstructor.Statements.Add(
                           new CodeAssignStatement(
                               new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusVaiksemVordneKui"),
                               new CodeSnippetExpression(facet.Value)
                               )
                          );
                    }
                    else if (facet is XmlSchemaMinExclusiveFacet)
                    {
                        clsConstructor.Statements.Add(
                           new CodeAssignStatement(
                               new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "SuuremKui"),
                               new CodeSnippetExpression( "(" + wrapper.RuntimeType.FullName + ")(" + facet.Value + ")")
                               )
                          );
                    }
                    else if (facet is XmlSchemaMinInclusiveFacet)
                    {
                        clsConstructor.Statements.Add(
                          new CodeAssignStatement(
                              new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "SuuremVordneKui"),
                              new CodeSnippetExpression("(" + wrapper.RuntimeType.FullName + ")(" + facet.Value + ")")
                              )
                         );
                    }
                    else if (facet is XmlSchemaMinLengthFacet)
                    {
                        clsConstructor.Statements.Add(
                          new CodeAssignStatement(
                              new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "PikkusSuuremVõrdneKui"),
                              new CodeSnippetExpression(facet.Value)
                              )
                         );
                    }
                    else if (facet is XmlSchemaTotalDigitsFacet)
                    {
                        clsConstructor.Statements.Add(
                        new CodeAssignStatement(
                              new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "KohtadeArvVõrdne"),
                              new CodeSnippetExpression(facet.Value)
                              )
                         );
                    }
                }
            }
            // Validate is appended last so it runs after every property above has been set, and it
            // is emitted even when no facet produced a statement.
            clsConstructor.Statements.Add(
              new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "Validate")
              );
        }

        /// <summary>
        /// Uses the C# CodeDOM provider to print the string exactly as generated source would
        /// contain it; the provider and writer are disposed after each call.
        /// </summary>
        private static string ToStringLiteral(string value)
        {
            using (StringWriter writer = new StringWriter())
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                provider.GenerateCodeFromExpression(new CodePrimitiveExpression(value), writer, null);
                return writer.ToString();
            }
        }

       
    }
}
