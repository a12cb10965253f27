/*
 * Checks a WSDL service description for consistency and throws a plain Exception naming the first
 * missing item; success just returns. Validate first runs over every message, requiring each part
 * that has no type to reference an element the locater can resolve. It then walks each operation
 * of the port types whose local name matches the stored one. Each operation needs an input and an
 * output message, both messages must exist in the description, and some binding record must carry
 * the operation's name.
 */
using System;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Xtee.Core
{
    public class ServiceValidator
    {
        #region Private Fields

        private readonly ServiceDescription _servDesc;
        private readonly ISchemaObjectLocater _locater;
        private readonly List<BaseServiceBindingInformation> bindings;
        private readonly XmlQualifiedName _portType;
        
        #endregion

        #region Public Constructors

        public ServiceValidator(List<BaseServiceBindingInformation> bindings,XmlQualifiedName portType, ServiceDescription servDesc, ISchemaObjectLocater locater)
        {
            this.bindings = bindings;
            _portType = portType;
            _servDesc = servDesc;
            _locater = locater;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Messages are checked first, so an unresolvable part element is reported before any
        /// operation-level error.
        /// </summary>
        public void Validate() {
            ValidateMessages();
            ValidateOperations(_portType, bindings);
        }

        
        /// <summary>
        /// Gets the output message schema type.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <exception cref="System.Exception">Xtee output message not specified for operation [" + operation.Name + "] </exception>
        public static XmlQualifiedName GetOutputMessageSchemaType(Operation operation)
        {
            XmlQualifiedName outputMessage = null;
            // If an operation lists several outputs, the last one wins; with none, the method
            // throws instead of returning null.
            foreach (OperationMessage inp in operation.Messages)
            {
                if (inp is OperationOutput)
                {
                    outputMessage = ((OperationOutput)inp).Message;
                }
            }
            if(outputMessage==null)
                throw new Exception("Xtee output message not specified for operation ["+operation.Name+"] ");
            return outputMessage;
        }


        /// <summary>
        /// Gets the input message schema type.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <exception cref="System.Exception">Xtee input message not specified for operation [" + operation.Name + "] </exception>
        public static XmlQualifiedName GetInputMessageSchemaType(Operation operation)
        {
            // Mirrors the output lookup: the last input found is used, and an operation without
            // one throws.
            XmlQualifiedName inputMessage = null;
            foreach (OperationMessage inp in operation.Messages)
            {
                if (inp is OperationInput)
                {
                    inputMessage = ((OperationInput)inp).Message;
                }
            }
            if(inputMessage==null)
                throw new Exception("Xtee input message not specified for operation [" + operation.Name + "] ");
            return inputMessage;
        }
        
        

        /// <summary>
        /// Matching is by local name only, so a message with the same name in another namespace
        /// would also match; null is returned on no match, and ValidateOperations turns that into
        /// an exception.
        /// </summary>
        public Message GetMessage(XmlQualifiedName inp)
        {
            foreach (Message msg in _servDesc.Messages)
            {
                if (msg.Name == inp.Name)
                    return msg;
            }
           return null;
        }

       

        /// <summary>
        /// Because it is public and takes its own arguments, it can check a different port type or
        /// record list than the ones held by the instance. For example, port type "P" with
        /// operation "Get" passes only if both of Get's messages exist and some record has
        /// OperationName "Get".
        /// </summary>
        public void ValidateOperations(XmlQualifiedName portType, List<BaseServiceBindingInformation> xteeserviceCodes)
        {
            foreach (PortType port in _servDesc.PortTypes)
            {
                // Port types are compared by local name without namespaces, so every port type
                // sharing that name is checked.
                if (portType.Name == port.Name)
                {
                    //check if the operation is defined
                    foreach (Operation op in port.Operations)
                    {
                        XmlQualifiedName inputschema = GetInputMessageSchemaType(op);
                        XmlQualifiedName outputschema = GetOutputMessageSchemaType(op);

                        
                        Message inputmessage = GetMessage(inputschema);
                        Message outputmessage = GetMessage(outputschema);

                        if (inputmessage == null)
                            throw new Exception("Cannot find message description for : " + inputschema + ".");
                        if (outputmessage == null)
                            throw new Exception("Cannot find message description for : " + outputschema + ".");


                        // Only whether a record exists is tested. The search covers the records of
                        // every binding, so a same-named operation in another binding also
                        // satisfies it.
                        BaseServiceBindingInformation bindingInfo = null;
                        foreach (BaseServiceBindingInformation record in xteeserviceCodes)
                            if (record.OperationName == op.Name)
                                bindingInfo = record;

                        if (bindingInfo == null)
                            throw new Exception("Service binding for operation [" + op.Name + "] not specified! ");
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Covers every message in the description, including ones the validated port type never
        /// uses.
        /// </summary>
        private void ValidateMessages()
        {
            foreach (Message message in _servDesc.Messages)
                GenerateMessage(message);
        }

        private void GenerateMessage(Message inputmessage)
        {
          
            foreach (MessagePart part in inputmessage.Parts)
            {
                // Parts declared with a type are not looked up; only element-based parts are
                // resolved, and a null result from the locater throws with the element's name.
                if (part.Type.IsEmpty)
                {
                    XmlSchemaElement el = _locater.LocateElementBy(part.Element);
                    if (el == null)
                        throw new Exception("Cannot find schema element as referenced in part [" + part.Element + "] ");
                }
            }
          
        }
        #endregion
    }
}
