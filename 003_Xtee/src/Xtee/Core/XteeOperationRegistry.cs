using System;
using System.Xml;
using Xtee.Core.Utils;

namespace Xtee.Core
{
    /// <summary>
    /// Finds the message and header types of a body element through the operation lists
    /// (IXteeOperationMetainfoList: the built-in metadata one and one per generated WSDL) that
    /// SerializationMetaRegistry found. The list's Namespace is the code namespace of the body
    /// element's namespace; the operation's Name is the element's local name for a request, and
    /// Name + "Response" for a response.
    /// </summary>
    public static class XteeOperationRegistry
    {
        /// <summary>
        /// The operation the body element belongs to, or null.
        /// </summary>
        public static XteeOperationMatch Find(XmlQualifiedName bodyElement)
        {
            if (bodyElement == null || bodyElement.IsEmpty || string.IsNullOrEmpty(bodyElement.Namespace))
                return null;
            var codeNamespace = StringUtils.ToCodeNamespace(bodyElement.Namespace);
            foreach (var list in SerializationMetaRegistry.GetOperationLists())
            {
                if (list.Namespace != codeNamespace) continue;
                foreach (var operation in list)
                {
                    if (operation.Name == bodyElement.Name)
                        return new XteeOperationMatch(operation, true);
                    if (operation.Name + "Response" == bodyElement.Name)
                        return new XteeOperationMatch(operation, false);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An operation and the side (request or response) a body element stands for.
    /// </summary>
    public class XteeOperationMatch
    {
        public XteeOperationMatch(OperationInfo operation, bool isRequest)
        {
            Operation = operation;
            IsRequest = isRequest;
        }

        public OperationInfo Operation { get; private set; }

        public bool IsRequest { get; private set; }

        public Type BodyType
        {
            get { return IsRequest ? Operation.InputMessageType : Operation.OutputMessageType; }
        }

        public Type HeaderType
        {
            get { return IsRequest ? Operation.InputHeaderType : Operation.OutputHeaderType; }
        }
    }
}
