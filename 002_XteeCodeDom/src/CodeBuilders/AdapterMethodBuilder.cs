/*
 * Generates, through System.CodeDom, one public adapter method for a service operation: the method
 * takes the operation's input properties and its header elements not flagged IsXroadSpecific as
 * parameters, fills a header object, wraps the header and a new input object in a SOAP envelope,
 * runs it through _xteeCommand.Execute and casts the response body to the output type. Build runs
 * four steps in a fixed order: BuildMethod creates the method and resolves the class infos that
 * later steps read, AddParameters declares the parameters, AddContent emits the header and request
 * statements, and AddReturn appends the return last. Parameter names declared here are reused
 * verbatim as references in the emitted body. The emitted code relies on members of the generated
 * class: _xteeCommand, ProtocolVersion and, when the header has it, Service.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core.Envelope;
using Xtee.Core.Services.Description;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.CodeBuilders
{
    internal class AdapterMethodBuilder
    {
        private readonly Operation _operation;
        /// <summary>
        /// Picks the method name: true gives the Pascal-cased operation name, false the fixed name
        /// Execute.
        /// </summary>
        private readonly bool _namely;
        private CodeMemberMethod _method;
        private SchemaObjectClassInfo _outputClass;
        private SchemaObjectClassInfo _inputClass;
        private SchemaObjectClassInfo _inputHeader;
        /// <summary>
        /// Stored as the passed reference and read only when Build runs; its entries become the
        /// envelope's second constructor argument.
        /// </summary>
        private List<XmlQualifiedName> _otherNamespaceDeclarations;

        public AdapterMethodBuilder(Operation operation,
                                    bool namely,
                                    List<XmlQualifiedName> otherNamespaceDeclarations)
        {
            _operation = operation;
            _namely = namely;
            _otherNamespaceDeclarations = otherNamespaceDeclarations;
        }

        public CodeTypeMember Build()
        {
            BuildMethod();

            AddParameters();

            AddContent();

            AddReturn();

            return _method;
        }

        private void BuildMethod()
        {
            _method = new CodeMemberMethod();

            _method.Name = _namely ? _operation.Name.Pascalize() : "Execute";

            _method.Attributes = MemberAttributes.Public;

            // Cached in fields because AddParameters, AddContent, AddReturn and the header helpers
            // all read them after this step.
            _outputClass = _operation.Output.ToClassInfo();

            _inputClass = _operation.Input.ToClassInfo();

            _inputHeader = _operation.InputHeader.ToClassInfo();
        }

        private void AddParameters()
        {
            foreach (InfoBase pi in _inputClass.Properties)
            {
                _method.Parameters.Add(new CodeParameterDeclarationExpression(GetTypeNameForParameter(pi), pi.Name.LowerFirstCharacter()));
            }

            // Header parameters follow all input parameters; flagged elements are filled from
            // configuration in GetHeaderAssignStatements instead of by the caller.
            foreach (ElementInfo pi in _inputHeader.Properties.OfType<ElementInfo>())
            {
                if(!pi.IsXroadSpecific)
                    _method.Parameters.Add(new CodeParameterDeclarationExpression(GetTypeNameForParameter(pi), pi.NameCamelCase));
            }
        }

        private void AddReturn()
        {
            //add return type
            var expr = new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("responseEnvelope"), "Body");

            // Only the first output property decides the return; if the output class has no
            // properties, no return statement is added and the method keeps CodeDom's default void
            // return type.
            var returnProperty = _outputClass.Properties.FirstOrDefault();

            if (returnProperty != null)
            {
                // The body is cast to the type that owns that property, not to the property's own
                // type, and the same name becomes the method's return type.
                var cast = new CodeCastExpression(returnProperty.Owner.NameInfo.GlobalName, expr);

                _method.Statements.Add(new CodeMethodReturnStatement(cast));

                _method.ReturnType = new CodeTypeReference(returnProperty.Owner.NameInfo.GlobalName);
            }
        }

        /// <summary>
        /// Builds a source snippet rather than CodeDom nodes; entries (a, urn:x) and (b, urn:y)
        /// yield new System.Collections.Generic.List&lt;System.Xml.XmlQualifiedName&gt;{new
        /// System.Xml.XmlQualifiedName("a", "urn:x"), new System.Xml.XmlQualifiedName("b",
        /// "urn:y")}, and an empty list gives just {} as the initializer.
        /// </summary>
        private CodeExpression GetOtherNamespaceListCreationExpression()
        {
            var otherNamespaceDeclarationsExpr = new System.Text.StringBuilder();
            for (var i = 0; i < _otherNamespaceDeclarations.Count; i++)
            {
                otherNamespaceDeclarationsExpr.Append(string.Format("new {0}(\"{1}\", \"{2}\")",
                    typeof(XmlQualifiedName),
                    _otherNamespaceDeclarations[i].Name,
                    _otherNamespaceDeclarations[i].Namespace));

                // The separator goes only between entries, so the last entry has no trailing
                // comma.
                if (i + 1 < _otherNamespaceDeclarations.Count)
                    otherNamespaceDeclarationsExpr.Append(", ");
            }

            // Doubled braces in the format string are literal braces around the joined entries.
            return new CodeSnippetExpression(string.Format("new System.Collections.Generic.List<{0}>{{{1}}}",
                typeof(XmlQualifiedName),
                otherNamespaceDeclarationsExpr));
        }

        private void AddContent()
        {
            //build header
            var createHeader = new CodeVariableDeclarationStatement("var", GetHeaderName(), new CodeObjectCreateExpression(GetHeaderType()));

            // Envelope constructor arguments, in order: the port's target namespace, the extra
            // namespace list, the operation name, the header variable and the new input object.
            var requestEnvelopeObjectCreate = new CodeObjectCreateExpression("global::" + typeof(SoapEnvelope).FullName);
            requestEnvelopeObjectCreate.Parameters.Add(new CodeObjectCreateExpression(typeof(XmlQualifiedName),
                    new CodePrimitiveExpression(_operation.Port.TargetNamespace.Name),
                    new CodePrimitiveExpression(_operation.Port.TargetNamespace.Namespace)));
            requestEnvelopeObjectCreate.Parameters.Add(GetOtherNamespaceListCreationExpression());
            requestEnvelopeObjectCreate.Parameters.Add(new CodePrimitiveExpression(_operation.Name));
            requestEnvelopeObjectCreate.Parameters.Add(new CodeVariableReferenceExpression(GetHeaderName()));

            var parameters = new List<CodeExpression>();

            foreach (InfoBase pi in _inputClass.Properties)
            {
                // Input arguments reuse the parameter names from AddParameters, so both must use
                // the same LowerFirstCharacter naming and the same property order; both are escaped
                // alike (@class).
                parameters.Add(new CodeArgumentReferenceExpression(pi.Name.LowerFirstCharacter()));
            }

            // The input object is built from references to the method's own parameters, in the
            // input class's property order.
            var createInput = new CodeObjectCreateExpression(_inputClass.NameInfo.GlobalName, parameters.ToArray());

            requestEnvelopeObjectCreate.Parameters.Add(createInput);

            //execute request
            var methodInvoke = new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("_xteeCommand"), "Execute", requestEnvelopeObjectCreate);
            
            //declare response variable
            var createResponse = new CodeVariableDeclarationStatement("global::" + typeof(ISoapEnvelope).FullName, "responseEnvelope", methodInvoke);

            // The header declaration and its assignments must precede the response declaration,
            // because the envelope expression inside it reads the header variable.
            _method.Statements.Add(createHeader);

            foreach(var expr in GetHeaderAssignStatements())
                _method.Statements.Add(expr);

            _method.Statements.Add(createResponse);
        }

        private IEnumerable<CodeStatement> GetHeaderAssignStatements()
        {
            var commandRef = new CodeVariableReferenceExpression("_xteeCommand");

            var headerName = GetHeaderName();

            // Client, Id and ProtocolVersion are assigned whatever the header schema declares, so
            // every header type used here needs these members; Id gets a fresh
            // StringUtils.GenerateNonce value on each generated call.
            yield return new CodeAssignStatement(
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Client"),
                new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(commandRef, "Configuration"),
                                                    "Client"));

            yield return new CodeAssignStatement(
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Id"),
                new CodeMethodInvokeExpression(new CodeSnippetExpression(typeof(StringUtils).FullName),
                                               "GenerateNonce"));
            
            yield return new CodeAssignStatement(
                new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "ProtocolVersion"),
                new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "ProtocolVersion"));

            var headerElements = _inputHeader.Properties.OfType<ElementInfo>().ToList();

            // The lookups match only flagged elements; an unflagged element named Service is
            // handled by the parameter loop at the end instead.
            var service = headerElements.FirstOrDefault(i => i.Name == "Service" && i.IsXroadSpecific);
            // The service block is emitted whenever the header has the Service element, required
            // or optional; the generated code then needs a Service member in scope and overwrites
            // its code and version with this operation's values.
            if(service != null)
            {
                var expr = new CodeVariableReferenceExpression("Service");
            
                yield return
                new CodeAssignStatement(
                    new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Service"),
                    expr);
            
                // ServiceCode gets the operation name and ServiceVersion the operation's Version,
                // both as literals fixed in the generated code.
                yield return new CodeAssignStatement(
                    new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Service"), "ServiceCode"),
                    new CodePrimitiveExpression(_operation.Name));
            
                yield return new CodeAssignStatement(
                    new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Service"), "ServiceVersion"),
                    new CodePrimitiveExpression(_operation.Version));
            }
            
            // UserId and Issue come from the command's Configuration, and only when the header
            // declares them as flagged elements.
            var userId = headerElements.FirstOrDefault(i => i.Name == "UserId" && i.IsXroadSpecific);
            if (userId != null)
                yield return
                    new CodeAssignStatement(
                        new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "UserId"),
                        new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(commandRef, "Configuration"), "UserId"));
            
            var issue = headerElements.FirstOrDefault(i => i.Name == "Issue" && i.IsXroadSpecific);
            if (issue != null)
                yield return
                    new CodeAssignStatement(
                        new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), "Issue"),
                        new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(commandRef, "Configuration"), "Issue"));

            // Each unflagged header element is copied from the parameter that AddParameters
            // declared with the same camel-case name, so both loops must filter on the same flag.
            foreach (var pi in headerElements.Where(i => !i.IsXroadSpecific))
            {
                yield return
                    new CodeAssignStatement(
                        new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(headerName), pi.Name),
                        new CodeVariableReferenceExpression(pi.NameCamelCase));
            }
        }

        /// <summary>
        /// Returns type name for method parameters, taking into account special
        /// cases like arrays and simpleTypes
        /// </summary>
        /// <param name="pi"></param>
        /// <returns></returns>
        private string GetTypeNameForParameter(InfoBase pi)
        {
            // The array check runs first, so an array's system-equivalent name is never used; the
            // cast throws InvalidCastException if an array property is not an ElementInfo.
            if (pi.IsArray)
            {
                return ((ElementInfo)pi).ArrayFullTypeName; //must be typed array
            }
            // Otherwise a non-empty system-equivalent name wins over FullTypeName.
            if (!string.IsNullOrEmpty(pi.SystemEquivalentFullTypeName))
                return pi.SystemEquivalentFullTypeName;
            return pi.FullTypeName;
        }

        private string GetHeaderType()
        {
            return _inputHeader.NameInfo.GlobalName;
        }

        private string GetHeaderName()
        {
            // The header class's short name with its first letter lowered, used for the
            // declaration and for every later reference to the variable.
            return _inputHeader.NameInfo.Name.LowerFirstCharacter();
        }
    }
}
