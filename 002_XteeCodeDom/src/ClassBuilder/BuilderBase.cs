/*
 * Turns every operation of one WSDL port type into a code object. BuildObjects walks the service's
 * port types and resolves each operation's input and output message schema types through
 * MessageBuilder. It maps those types to global class names via MessageClassNameInfo and passes
 * them, with the operation name, to the subclass's BuildObject.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.ClassBuilder
{
    public abstract class BuilderBase
    {
        public abstract CodeObject BuildObject(string operationName, string inputMessageClassName,
                                               string outputMessageClassName);

        public List<T> BuildObjects<T>(XmlQualifiedName portType, ServiceDescription service) where T : CodeObject
        {
            var objectList = new List<T>();

            foreach (PortType porttype in service.PortTypes)
            {
                // Only the local name is compared, so port types with the same name but different
                // namespaces all contribute operations.
                if (portType.Name == porttype.Name)
                {
                    foreach (Operation operation in porttype.Operations)
                    {
                        XmlQualifiedName inputSchemaType = MessageBuilder.GetInputMessageSchemaType(operation);
                        XmlQualifiedName outputSchemaType = MessageBuilder.GetOutputMessageSchemaType(operation);
                        var inputMessage = new MessageClassNameInfo(inputSchemaType, false);
                        var outputMessage = new MessageClassNameInfo(outputSchemaType, false);
                        CodeObject obj = BuildObject(operation.Name, inputMessage.GlobalName, outputMessage.GlobalName);
                        // The cast throws if the subclass returns a code object that is not a T.
                        objectList.Add((T) obj);
                    }
                }
            }
            return objectList;
        }
    }
}
