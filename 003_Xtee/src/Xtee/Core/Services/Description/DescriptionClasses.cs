/*
 * Builds a model of a document-style SOAP port from a WSDL description. Port.Create finds the
 * port's binding and target namespace and sets up a schema resolver and compiler, then calls
 * Operation.Create for each bound operation. Each Operation builds input and output Headers from
 * the binding's extensions. Unless only operations are wanted, it also resolves the portType
 * operation and wraps its input and output messages as Message objects with MessagePart entries.
 * Back references from part to message, message to operation and operation to port let every node
 * reach the port's shared resolver. Lookups that fail throw ServiceDescriptionException, or LINQ
 * exceptions where First or SingleOrDefault is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using Xtee.Core.Envelope;
using System.Xml;

namespace Xtee.Core.Services.Description
{
    /// <summary>
    /// SOAP header bindings for one side of an operation, linked back to that operation and to the
    /// port's resolver.
    /// </summary>
    public class Header
    {
        /// <summary>
        /// Derived from the operation name and the direction: operation getPerson with
        /// HeaderType.Input gives getPersonInputHeader, and any other HeaderType value gives
        /// getPersonOutputHeader.
        /// </summary>
        public string Name { get { return HeaderType == HeaderType.Input ? Operation.Name + "InputHeader" : Operation.Name + "OutputHeader"; } }
        public List<SoapHeaderBinding> Bindings { get; private set; }
        public Operation Operation { get; private set; }
        public HeaderType HeaderType { get; private set; }
        public ISchemaObjectResolver Resolver { get; private set; }

        public Header(List<SoapHeaderBinding> bindings, Operation operation, HeaderType headerType, ISchemaObjectResolver resolver)
		{
			// An empty binding list is rejected, so every constructed Header has at least one
			// binding.
			if (bindings.Count == 0) throw new Exception("Header bindings missing for operation " + operation.Name + "!");

			Bindings = bindings;
			Operation = operation;
			HeaderType = headerType;
			Resolver = resolver;
		}

	}

	/// <summary>
	/// A WSDL message copied into the model together with its parts, its owning operation and the
	/// port's resolver.
	/// </summary>
	public class Message
	{
		public string Name { get; private set; }
		public Operation Operation { get; private set; }
		/// <summary>
		/// Set only by Create; a Message built with the constructor alone has null Parts.
		/// </summary>
		public IEnumerable<MessagePart> Parts { get; private set; }
		public ISchemaObjectResolver Resolver { get; private set; }

        public Message(string name, Operation operation, ISchemaObjectResolver resolver)
		{
			Name = name;
			Operation = operation;
			Resolver = resolver;
		}

		public static Message Create(System.Web.Services.Description.Message message, Operation operation, ISchemaObjectResolver resolver, bool isOutput)
		{
			// The message is created first so that the part selector below can capture it as the
			// owner.
			var ourMessage = new Message(message.Name, operation, resolver);

			// Parts is a deferred LINQ query. Each enumeration reads the WSDL parts again and
			// creates new MessagePart objects, all pointing back at ourMessage.
			ourMessage.Parts = message.Parts.Cast<System.Web.Services.Description.MessagePart>().Select(x => MessagePart.Create(x, ourMessage));

			return ourMessage;
		}
	}

	/// <summary>
	/// Copy of one WSDL message part: its element and type qualified names, its name and its owning
	/// Message.
	/// </summary>
	public class MessagePart
	{
		public static MessagePart Create(System.Web.Services.Description.MessagePart part, Message owner)
		{
			// A null source part maps to null instead of throwing, so Parts can then hold a null
			// entry.
			if (part == null) return null;

			return new MessagePart { Type = part.Type, Element = part.Element, Name = part.Name, Message = owner };
		}

		public XmlQualifiedName Element { get; private set; }
		public XmlQualifiedName Type { get; private set; }
		public string Name { get; private set; }
		public Message Message { get; private set; }
	}

	/// <summary>
	/// One bound operation with its name, version, and headers on both sides. Input and Output are
	/// filled in only when the full description is built.
	/// </summary>
	public class Operation
	{
		/// <summary>
		/// Instances come from Create, which fills the remaining properties.
		/// </summary>
		protected Operation(Port port, string version, string name)
		{
			Port = port;
			Version = version;
			Name = name;
		}

		public string Name { get; private set; }
		public string Version { get; private set; }
		public Message Input { get; private set; }
		public Port Port { get; private set; }
		public Message Output { get; private set; }
		public Header InputHeader { get; private set; }
		public Header OutputHeader { get; private set; }

		/// <summary>
		/// With justOperations set, the method returns once the headers are built, leaving Input
		/// and Output null. Otherwise it also resolves the portType operation and both messages.
		/// </summary>
		public static Operation Create(Port port, OperationBinding operationBinding, bool justOperations)
		{
			OperationInput operationInput;
			OperationOutput operationOutput;
			// All later lookups use the service description that owns the binding.
			var description = operationBinding.Binding.ServiceDescription;
			var ourOperation = new Operation(port, GetVersion(operationBinding), operationBinding.Name);

			if (operationBinding.Input == null)
				throw new ServiceDescriptionException("Couldn't find operation '{0}' input binding '{1}' as described in binding '{2}'.", operationBinding.Name, operationBinding.Binding.Type.Name, operationBinding.Binding.Name);

			// GetHeaderBindings is given the port's target namespace. If it returns an empty list,
			// the Header constructor throws, so an operation cannot be built without input header
			// bindings.
			ourOperation.InputHeader = new Header(operationBinding.Input.Extensions.GetHeaderBindings(port.TargetNamespace), ourOperation, HeaderType.Input, port.Resolver);

			if (operationBinding.Output == null)
				throw new ServiceDescriptionException("Couldn't find operation '{0}' output binding '{1}' as described in binding '{2}'.", operationBinding.Name, operationBinding.Binding.Type.Name, operationBinding.Binding.Name);
			
			// The output side has the same rule: an empty result throws in the Header constructor.
			ourOperation.OutputHeader = new Header(operationBinding.Output.Extensions.GetHeaderBindings(port.TargetNamespace), ourOperation, HeaderType.Output, port.Resolver);

			if (justOperations)
				return ourOperation;

			description.EnsureInTargetNamespace(operationBinding.Binding.Type, "PortType", "binding", operationBinding.Name);
			// The portType is matched by local name alone, and the first match wins.
			var portType = description.PortTypes.Cast<System.Web.Services.Description.PortType>().FirstOrDefault(x => x.Name == operationBinding.Binding.Type.Name);
			if (portType == null)
			{
				throw new ServiceDescriptionException("Couldn't find portType '{0}' as referenced in binding '{1}'.", operationBinding.Binding.Type.Name, operationBinding.Binding.Name);
			}
			// The operation is matched by name within that portType, again taking the first match.
			var operation = portType.Operations.Cast<System.Web.Services.Description.Operation>().FirstOrDefault(x => x.Name == operationBinding.Name);
			if (operation == null)
			{
				throw new ServiceDescriptionException("Couldn't find operation '{0}' in portType '{1}' as described in binding '{2}'.", operationBinding.Name, operationBinding.Binding.Type.Name, operationBinding.Binding.Name);
			}
			var messages = operation.Messages.Cast<OperationMessage>().ToList();

			// SingleOrDefault throws InvalidOperationException if more than one input or output is
			// listed. It returns null if there is none, which the checks below turn into
			// ServiceDescriptionException.
			operationInput = messages.OfType<OperationInput>().SingleOrDefault();
			operationOutput = messages.OfType<OperationOutput>().SingleOrDefault();
			// {2} takes the direction word, giving for example: Operation 'op' input message type
			// not specified in portType 'pt'.
			var notSpecifiedFormat = "Operation '{0}' {2} message type not specified in portType '{1}'.";

			if (operationInput == null)
			{
				throw new ServiceDescriptionException(notSpecifiedFormat, operationBinding.Name, operationBinding.Binding.Type.Name, "input");
			}

			if (operationOutput == null)
			{
				throw new ServiceDescriptionException(notSpecifiedFormat, operationBinding.Name, operationBinding.Binding.Type.Name, "output");
			}

			description.EnsureInTargetNamespace(operationInput.Message, "Message", "operation input", operationBinding.Name);
			description.EnsureInTargetNamespace(operationOutput.Message, "Message", "operation output", operationBinding.Name);

			// Messages are matched by local name in the same description, and the first match
			// wins.
			var inputMessage = description.Messages.Cast<System.Web.Services.Description.Message>().FirstOrDefault(x => x.Name == operationInput.Message.Name);
			var outputMessage = description.Messages.Cast<System.Web.Services.Description.Message>().FirstOrDefault(x => x.Name == operationOutput.Message.Name);

			// {0} is the full qualified message name from ToString, and {3} is the direction word.
			var format = "Unable to locate {3} message '{0}' referenced in portType '{1}' -> operation '{2}'";
			if (inputMessage == null)
			{
				throw new ServiceDescriptionException(format, operationInput.Message.ToString(), operationBinding.Binding.Type.Name, operationBinding.Name, "input");
			}

			if (outputMessage == null)
			{
				throw new ServiceDescriptionException(format, operationOutput.Message.ToString(), operationBinding.Binding.Type.Name, operationBinding.Name, "output");
			}

			// Both messages share the port's resolver and point back to this operation.
			ourOperation.Input = Message.Create(inputMessage, ourOperation, port.Resolver, false);
			ourOperation.Output = Message.Create(outputMessage, ourOperation, port.Resolver, true);

			return ourOperation;

		}

		/// <summary>
		/// Returns the inner text of the element that GetXteeExtensionElement finds for "version",
		/// or null when none is found.
		/// </summary>
		private static string GetVersion(OperationBinding operation)
		{
			var versionElement = operation.Extensions.GetXteeExtensionElement("version");
			if (versionElement != null)
			{
				return versionElement.InnerText;
			}
			else
				return null;
		}
	}

	/// <summary>
	/// Root of the model for one WSDL port. It owns the resolver and compiler that its operations
	/// and messages reach through their back references.
	/// </summary>
	public class Port
    {
        public XmlQualifiedName TargetNamespace { get; private set; }
        public IEnumerable<Operation> Operations { get; private set; }
        public ISchemaObjectResolver Resolver { get; private set; }
        public SchemaSetCompiler Compiler { get; private set; }

		/// <summary>
		/// Each Port gets a new schema set whose XmlResolver is built from the description's
		/// location. The compiler receives Resolver cast to SchemaObjectResolver, which is the type
		/// assigned just before.
		/// </summary>
		protected Port(XmlQualifiedName targetNamespace, Description description)
        {
            var schemaSet = new System.Xml.Schema.XmlSchemaSet { XmlResolver = new BundledSchemaResolver(description.Location) };
            Resolver = new SchemaObjectResolver(targetNamespace, schemaSet, description);
            TargetNamespace = targetNamespace;
            Compiler = new SchemaSetCompiler(Resolver as SchemaObjectResolver);
		}

        static private readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Port)); 
		/// <summary>
		/// Builds the port and all its operations, then stores the port as description.Port.
		/// Bindings that are not document style are rejected.
		/// </summary>
		public static Port Create(System.Web.Services.Description.Port port, Description description, bool justOperations)
		{
			// First throws InvalidOperationException if no binding has the port's binding name.
			var binding = port.Service.ServiceDescription.Bindings.Cast<System.Web.Services.Description.Binding>().First(x => x.Name == port.Binding.Name);
			var soapBinding = binding.Extensions.OfType<SoapBinding>().FirstOrDefault();
			// The namespace declaration whose URI equals the WSDL target namespace is picked, so
			// TargetNamespace holds both that prefix (Name) and the URI (Namespace). If the WSDL
			// declares no such entry, First throws.
			var targetNamespace = port.Service.ServiceDescription.Namespaces
				.ToArray()
				.ToList()
				.First(x => x.Namespace == port.Service.ServiceDescription.TargetNamespace);
			
			// The port and its schema set are created before the style check, so they are built
			// even for a binding that is then rejected.
			var ourPort = new Port(targetNamespace, description);
			// A binding with no SoapBinding extension, or one whose style is not Document, fails
			// this check.
			var isDocumentStyle = soapBinding != null && soapBinding.Style == SoapBindingStyle.Document;
			if (!isDocumentStyle)
				throw new NotImplementedException("Wsdl must be in document/literal style.");

			// ToList runs Operation.Create for every bound operation now, so the first description
			// error stops the whole port.
			var operations = binding.Operations.Cast<System.Web.Services.Description.OperationBinding>().Select(x => Operation.Create(ourPort, x, justOperations)).ToList();
            ourPort.Operations = operations;
            // description.Port is set only after all operations have been built without error.
            description.Port = ourPort;

			return ourPort;
		}


	}
}
