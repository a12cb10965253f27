/*
 * Generates the CodeDom method that calls one WSDL operation from generated client code.
 * GenerateOperationMethod takes the parameter from the input "keha" part and the return type from
 * the output "keha" part. BuildExecute then emits a SoapEnvelope holding a StandardHeader and the
 * input message, and sends it through the generated class's _command.Execute. When there is a
 * result, BuildMethodReturn casts responseEnvelope.Body and returns its Keha. The emitted code
 * depends on members of the enclosing generated class: _command, Producer, Ametnik, Toimik,
 * AllAsutus, Amet, AmetnikNimi, Autentija and KonstrueeriTeenuseNimi.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;
using Xtee.CodeDom.Wrapper;
using Xtee.Core;
using Xtee.Core.Adapter;
using Xtee.Core.Envelope;
using Xtee.Core.Schema;
using Xtee.Core.Utils;
using log4net;
using System.Reflection;
using Xtee.Core.Exceptions;

namespace Xtee.CodeDom.ClassBuilder
{
	internal class OperationMethodBuilder
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(MessageBuilder));

		public CodeTypeMember GenerateOperationMethod(Message input, Message output, Operation operation, ServiceBindingInformation operationInfo, bool namely)
		{
			XmlQualifiedName inputType = MessageBuilder.GetInputMessageSchemaType(operation);
			XmlQualifiedName outputType = MessageBuilder.GetOutputMessageSchemaType(operation);

			MessageClassNameInfo inputMessageInfo = new MessageClassNameInfo(inputType);
			MessageClassNameInfo outputMessageInfo = new MessageClassNameInfo(outputType);

			CodeMemberMethod method = new CodeMemberMethod();
			// With namely set, the method is named after the operation in PascalCase, so
			// "get_person" becomes "GetPerson". Otherwise every generated method is named Execute.
			method.Name = namely ? StringHelper.GetPascalCasing(operation.Name) : "Execute";
			method.Attributes = MemberAttributes.Public;

			// Only input parts named "keha" become parameters, and each is named "keha". This
			// matches the "keha" snippet that BuildExecute passes to the input message
			// constructor.
			foreach(MessagePart part in input.Parts)
			{
				if(part.Name == "keha")
					method.Parameters.Add(BuildParameter(part, part.Name, new EntityClassNameInfo(part.Type)));
			}

			bool canReturnKeha = false;
			// Each output part named "keha" sets ReturnType again, so the last such part decides
			// the return type.
			foreach(MessagePart part in output.Parts)
			{
				if(part.Name == "keha")
				{
					canReturnKeha = true;
					ClassPropertyInfo pi = new ClassPropertyInfo(
						new EntityClassNameInfo(
							part.Type).GlobalName, 
							ClassInfo.GetElement(part)
					);

					XmlSchemaType schematype = part.Type.ToSchemaType();
					if(schematype != null)
					{
						// For a SOAP-encoded array the return type comes from the array's item
						// element rather than from the part's own type.
						if(schematype.IsSoapArray())
						{
							XmlSchemaElement arrayelem = XmlSchemaArrayItemTypeWrapper.GetArrayElement((XmlSchemaComplexType) part.Type.ToSchemaType());
							pi = ClassPropertyInfo.Load(arrayelem);
						}
					}

					method.ReturnType = BuildMethodReturn(pi);
				}
			}

			// BuildExecute must run before the return is added, because the return statement reads
			// the responseEnvelope variable that BuildExecute declares.
			BuildExecute(method, operationInfo, inputMessageInfo, input.Parts, canReturnKeha);

			// Without an output "keha" part, ReturnType is never set and the generated method
			// returns void.
			if(canReturnKeha)
				BuildMethodReturn(method, outputMessageInfo);

			return method;
		}

		/// <summary>
		/// Emits return ((Interface)responseEnvelope.Body).Keha;. The variable name must match the
		/// one declared in BuildExecute.
		/// </summary>
		private void BuildMethodReturn(CodeMemberMethod method, ClassNameInfo outputMessageClass)
		{
			CodePropertyReferenceExpression responseEnvelopeBody = new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("responseEnvelope"), "Body");
			CodeCastExpression responseEnvelopeBodyCast = new CodeCastExpression(outputMessageClass.Interface, responseEnvelopeBody);
			CodePropertyReferenceExpression inputHeaderMessage = new CodePropertyReferenceExpression(responseEnvelopeBodyCast, "Keha");
			method.Statements.Add(new CodeMethodReturnStatement(inputHeaderMessage));
		}

		/// <summary>
		/// Emits _command.Execute(new SoapEnvelope(targetNamespace, operationName, new
		/// StandardHeader(...), new InputMessage(...))). The input message receives one argument
		/// for each input part, in part order: the keha parameter for a "keha" part and null for
		/// any other part. For example, parts [keha, attachment] produce new InputMessage(keha,
		/// null).
		/// </summary>
		private void BuildExecute(CodeMemberMethod method, ServiceBindingInformation operationInfo, ClassNameInfo inputMessageClass, MessagePartCollection inputparts, bool canReturnKeha)
		{
			CodeObjectCreateExpression inputMessageHeaderObject = new CodeObjectCreateExpression(
				operationInfo.OperationName + "InputHeader"
			);

			// The header is built as StandardHeader, with the ten arguments supplied by
			// GetHeaderParameters.
			inputMessageHeaderObject = new CodeObjectCreateExpression(
				typeof(StandardHeader).FullName
			);
			inputMessageHeaderObject.Parameters.AddRange(GetHeaderParameters(operationInfo).ToArray());

			CodeObjectCreateExpression requestEnvelopeObject = new CodeObjectCreateExpression(
				"global::" + typeof(SoapEnvelope).FullName
			);

			// The target namespace is read from the ambient Context.Current at generation time and
			// baked into the generated code as a literal.
			requestEnvelopeObject.Parameters.Add(new CodePrimitiveExpression(Context.Current.TargetNamespace));
			requestEnvelopeObject.Parameters.Add(new CodePrimitiveExpression(operationInfo.OperationName));
			requestEnvelopeObject.Parameters.Add(inputMessageHeaderObject);

			var parameters = new List<CodeExpression>();
			foreach(MessagePart part in inputparts)
			{
				if(part.Name == "keha")
					parameters.Add(new CodeSnippetExpression("keha"));
				else
					parameters.Add(new CodePrimitiveExpression(null));
			}

			CodeObjectCreateExpression inputMessageObject = new CodeObjectCreateExpression(inputMessageClass.GlobalName, parameters.ToArray());
			requestEnvelopeObject.Parameters.Add(inputMessageObject);

			CodeMethodInvokeExpression executeGW = new CodeMethodInvokeExpression(
				new CodeVariableReferenceExpression("_command"), "Execute",
				new CodeExpression[] {requestEnvelopeObject});

			CodeStatement stm = new CodeVariableDeclarationStatement(
				"global::"+typeof(ISoapEnvelope).FullName,
				"responseEnvelope",
				executeGW
			);

			// With a result, the call's value is kept in responseEnvelope for the later return
			// statement. Without one, the call is added as a bare expression statement.
			if(canReturnKeha)
				method.Statements.Add(stm);
			else
				method.Statements.Add(executeGW);
		}

		/// <summary>
		/// Builds the ten header arguments, which are passed positionally, so the order of the Add
		/// calls decides which constructor parameter each one fills. Asutus and Isikukood come from
		/// _command.Configuration, and the nonce comes from a static StringUtils.GenerateNonce()
		/// call. The service name comes from this.KonstrueeriTeenuseNimi, called with the operation
		/// name and version as literals. The remaining values are properties of the generated
		/// class.
		/// </summary>
		private List<CodeExpression> GetHeaderParameters(ServiceBindingInformation serviceInfo)
		{
			var parameters = new List<CodeExpression>();

			CodeVariableReferenceExpression cmd = new CodeVariableReferenceExpression("_command");
			CodePropertyReferenceExpression asutus = new CodePropertyReferenceExpression(
				new CodePropertyReferenceExpression(cmd, "Configuration"),
					"Asutus");

			CodePropertyReferenceExpression producerRef = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"Producer");

			CodePropertyReferenceExpression isikukood = new CodePropertyReferenceExpression(
				new CodePropertyReferenceExpression(cmd, "Configuration"),
					"Isikukood");

			CodePropertyReferenceExpression ametnik = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"Ametnik");

			CodeMethodInvokeExpression nonceRef = new CodeMethodInvokeExpression(
				new CodeSnippetExpression(typeof(StringUtils).FullName),
					"GenerateNonce");


			CodePropertyReferenceExpression toimik = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"Toimik");

			CodePropertyReferenceExpression allasutus = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"AllAsutus");

			CodePropertyReferenceExpression amet = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"Amet");

			CodePropertyReferenceExpression ametnikNimi = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"AmetnikNimi");

			CodePropertyReferenceExpression autentija = new CodePropertyReferenceExpression(
				new CodeThisReferenceExpression(),
					"Autentija");

			CodeMethodInvokeExpression serviceNameRef = new CodeMethodInvokeExpression(
				new CodeThisReferenceExpression(), "KonstrueeriTeenuseNimi",
					new CodePrimitiveExpression(serviceInfo.OperationName),
					new CodePrimitiveExpression(serviceInfo.Version)
			);

			parameters.Add(asutus);
			parameters.Add(producerRef);
			parameters.Add(isikukood);
			parameters.Add(nonceRef);
			parameters.Add(serviceNameRef);
			parameters.Add(toimik);
			parameters.Add(allasutus);
			parameters.Add(amet);
			parameters.Add(ametnikNimi);
			parameters.Add(autentija);

			return parameters;
		}

		/// <summary>
		/// Prefers the system-equivalent type name when one is set; otherwise it uses the generated
		/// full type name. GetTypeNameForParameter applies the same rule.
		/// </summary>
		private static CodeTypeReference BuildMethodReturn(ClassPropertyInfo propertyInfo)
		{
			string typeName = propertyInfo.TypeInfo.FullTypeName;
			if(!string.IsNullOrEmpty(propertyInfo.TypeInfo.SystemEquivalentFullTypeName))
				typeName = propertyInfo.TypeInfo.SystemEquivalentFullTypeName;

			return new CodeTypeReference(typeName);
		}

		/// <summary>
		/// The part's Type is checked before its Element, so when both are set the Type decides. A
		/// non-array complex type maps to the "I"-prefixed interface name of clazz, and a
		/// SOAP-encoded array maps to List&lt;item type&gt;. A type derived from an XSD built-in
		/// maps to its CLR type through TypeMappings. Any other type throws
		/// NotImplementedException, and a part with neither Type nor Element throws as well.
		/// </summary>
		private static CodeParameterDeclarationExpression BuildParameter(MessagePart part, string name, ClassNameInfo clazz)
		{
			if(!part.Type.IsEmpty)
			{
				XmlSchemaObject schema = part.Type.ToSchemaType();
				if(schema is XmlSchemaComplexType)
				{
					if (!((XmlSchemaComplexType)schema).IsSoapArray())
						return new CodeParameterDeclarationExpression(
							"I" + clazz.Name,
							name
						);
					
					ClassPropertyInfo pi = ClassPropertyInfo.Load(
						XmlSchemaArrayItemTypeWrapper.GetArrayElement ((XmlSchemaComplexType) schema),
						new ClassInfo(new EntityClassNameInfo(new XmlQualifiedName("")))
					);
				    
					return new CodeParameterDeclarationExpression(
						"List<" + GetTypeNameForParameter(pi) + ">",
						name
					);
				}

				if(ClassNameInfo.InheritsFromXsdBuiltInType(part.Type))
				{
					// Wraps the built-in type in a synthetic element carrying the part's name, so
					// that ClassPropertyInfo can resolve it like a schema element.
					XmlSchemaElement elem = new XmlSchemaElement();
					elem.SchemaTypeName = part.Type;
					elem.Name = part.Name;

					ClassPropertyInfo pi = new ClassPropertyInfo(
						TypeMappings.GetXsdType(part.Type.Name, part.Type.Namespace).FullName,
						elem,
						new ClassInfo(clazz)
					);

					return new CodeParameterDeclarationExpression(GetTypeNameForParameter(pi), name);
				}

				throw new NotImplementedException("Dont know(yet) how to resolve parameter declaration for type : [" + part.Type + "]");
			}
			if(!part.Element.IsEmpty)
			{
				XmlSchemaElement element = part.Element.ToSchemaElement();
				if(element == null)
					throw new Exception("Cannot find schema element as referenced in part [" + part.Element + "] ");

				ClassPropertyInfo pi = ClassPropertyInfo.Load(
					element,
					null
				);

				//change occurance to unbounded so that type would be set as array
				pi.TypeInfo.Occurence = new OccurenceInfo(
					0,
					true,
					pi.TypeInfo.Occurence.ArrayItemInfo
				);

				return new CodeParameterDeclarationExpression(
					GetTypeNameForParameter(pi),
					name
				);
			}

			throw new Exception("message part must have either type or element specified!");
		}

		private static string GetTypeNameForParameter(ClassPropertyInfo pi)
		{
			if(!string.IsNullOrEmpty(pi.TypeInfo.SystemEquivalentFullTypeName))
				return pi.TypeInfo.SystemEquivalentFullTypeName;
			return pi.TypeInfo.FullTypeName;
		}
	}
}
