/*
 * Generates, with CodeDom, the declaration of a client adapter class for one producer and one WSDL
 * port type. Build puts together string properties with matching backing fields, a Producer field
 * preset to the producer name, and a service-name helper method. It adds one method per operation
 * of the matched port type, created by OperationMethodBuilder, then a command field with its
 * XteeCommand property and two constructors. Message lookups go through the static helpers of
 * MessageBuilder. Every processed operation must have a ServiceBindingInformation entry with a
 * matching OperationName, or Build throws. The class declaration is only returned; writing or
 * compiling it is left to the caller.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using Xtee.CodeDom.Utils;
using Xtee.Core;
using Xtee.Core.Client;
using Xtee.Core.Client.Config;
using Xtee.Core.Utils;
using log4net;



namespace Xtee.CodeDom.ClassBuilder
{
    public class ClientQueryClassBuilder
    {
        private static readonly ILog log =  LogManager.GetLogger( typeof(ClientQueryClassBuilder));

        /// <summary>
        /// Passed unchanged to OperationMethodBuilder for every generated operation method.
        /// </summary>
        private readonly bool namely;
        /// <summary>
        /// Searched in Build for the port type, and used to resolve each operation's messages by
        /// name.
        /// </summary>
        private readonly ServiceDescription serviceDescription;

        public ClientQueryClassBuilder(ServiceDescription serviceDescription, bool namely)
        {
            this.namely = namely;
            this.serviceDescription = serviceDescription;

        }

       

        /// <summary>
        /// Members are added in a fixed order: properties, fields, the service-name method,
        /// operation methods, then the command field and the constructors. A missing input message,
        /// output message or binding entry for any operation throws, so one bad operation stops the
        /// whole class.
        /// </summary>
        public CodeTypeDeclaration Build(string producer, XmlQualifiedName portType,List<ServiceBindingInformation> xteeserviceCodes)
        {
            
            // The class name is the Pascal-cased producer name followed by Adapter.
            CodeTypeDeclaration clientClazz = new CodeTypeDeclaration(StringHelper.GetPascalCasing(producer) + "Adapter");
            

            // Each property reads and writes a field named by LowerFirstCharacter of its own name,
            // and BuildFields applies the same transformation, so the names line up. Producer is
            // left out of BuildFields because its field needs an initializer, added just below.
            List<CodeMemberProperty> properties = BuildProperties("Producer","Toimik","AllAsutus", "Amet", "AmetnikNimi", "Autentija","Ametnik");
            properties.Add(BuildXteeCommandAccess());
            List<CodeMemberField> fields = BuildFields("Toimik", "AllAsutus", "Amet", "AmetnikNimi", "Autentija","Ametnik");
            // The Producer field starts as the producer passed in, and keeps that value unless the
            // command constructor finds a non-empty alternate producer.
            CodeMemberField producerField = new CodeMemberField(typeof(string), "Producer".LowerFirstCharacter());
            producerField.InitExpression = new CodePrimitiveExpression(producer);
            fields.Add(producerField);
            
            clientClazz.Members.AddRange(properties.ToArray());
            clientClazz.Members.AddRange(fields.ToArray());
            clientClazz.Members.Add(BuildKonstrueeriTeenuseNimi());

            // Only the port type whose local name equals portType.Name is processed, and its
            // namespace is not compared. If none matches, the class gets no operation methods.
            foreach (PortType port in serviceDescription.PortTypes)
            {
                if (portType.Name == port.Name)
                {
                    foreach (Operation operation in port.Operations)
                    {
                        log.Info(".");
                        // Both helpers throw when the operation lacks an input or output message,
                        // so inp and outp are never null here.
                        XmlQualifiedName inp = MessageBuilder.GetInputMessageSchemaType(operation);
                        XmlQualifiedName outp = MessageBuilder.GetOutputMessageSchemaType(operation);
                        
                        
                        // GetMessage matches by local name and returns null instead of throwing
                        // when nothing matches, hence the two checks below.
                        Message inputmessage = MessageBuilder.GetMessage(inp, serviceDescription);
                        Message outputmessage = MessageBuilder.GetMessage(outp,serviceDescription);

                        if (inputmessage == null) throw new Exception("Cannot find message description for : " + inp + ".");
                        if (outputmessage == null) throw new Exception("Cannot find message description for : " + outp + ".");

                        // List.Find returns the first entry with this operation name, so any later
                        // duplicates are ignored.
                        ServiceBindingInformation serviceCode = xteeserviceCodes.Find(x => x.OperationName == operation.Name);
                        if (serviceCode == null)
                        {
                            log.ErrorFormat("Service binding for operation [" + operation.Name + "] not specified! ");
                            throw new Exception("Service binding for operation [" + operation.Name + "] not specified! ");
                        }

                        CodeTypeMember method = new OperationMethodBuilder().GenerateOperationMethod(inputmessage, outputmessage, operation, serviceCode,namely);
                        // A null result from OperationMethodBuilder is skipped rather than treated
                        // as an error.
                        if (method != null) clientClazz.Members.Add(method);
                    }
                }
            }
            log.Info("\r\n");
            // Backing field for the XteeCommand property, assigned by the command constructor.
            clientClazz.Members.Add(new CodeMemberField(typeof(IXteeCommand), "_command"));
            clientClazz.Members.Add(BuildDefaultConstructor());
            clientClazz.Members.Add(BuildConstructorWithCommand());
            return clientClazz;
        }

        

        

        private static CodeTypeMember BuildKonstrueeriTeenuseNimi()
        {
            // The generated method joins the current Producer property, the given name and the
            // version with dots. For example, Producer "prod", teenuseNimi "query" and versioon
            // "v1" give "prod.query.v1". Producer is read at call time, so an alternate producer
            // set in the constructor or later through the property is reflected.
            return new CodeMemberMethod {Name = "KonstrueeriTeenuseNimi", Attributes = MemberAttributes.Public,
                Parameters =
                                        {
                                            new CodeParameterDeclarationExpression(new CodeTypeReference(typeof(string)),
                                                                                   "teenuseNimi"),
                                            new CodeParameterDeclarationExpression(new CodeTypeReference(typeof(string)),
                                                                                   "versioon")
                                        }
                                        , ReturnType = new CodeTypeReference(typeof(string)),
                Statements =
                                        {
                                            new CodeMethodReturnStatement(
                                                new CodeSnippetExpression(
                                                    "string.Format(\"{0}.{1}.{2}\", this.Producer, teenuseNimi,versioon)"))
                                        }
            };
        }
        /// <summary>
        /// Creates one string field per name, with no initializer, named by LowerFirstCharacter so
        /// it matches the property built from the same name.
        /// </summary>
        private static List<CodeMemberField> BuildFields(params string[] propertyNames)
        {
            List<CodeMemberField> properties = new List<CodeMemberField>();
            foreach (string name in propertyNames)
            {
                properties.Add(new CodeMemberField(typeof(string), name.LowerFirstCharacter()));
            }
            return properties;
        }
        private static List<CodeMemberProperty> BuildProperties(params string[] propertyNames)
        {
            List<CodeMemberProperty> properties = new List<CodeMemberProperty>();
            foreach (string name in propertyNames)
            {
                properties.Add(BuildProperty(name, name.LowerFirstCharacter(), typeof(string)));
            }
            return properties;
        }
        /// <summary>
        /// Builds the commmand access property.
        /// </summary>
        /// <returns></returns>
        public static CodeMemberProperty BuildXteeCommandAccess()
        {
            return BuildProperty("XteeCommand", "_command", typeof(IXteeCommand));
        }
        /// <summary>
        /// Builds a public read/write property whose getter returns this.field and whose setter
        /// assigns value to it. The field name is used as given and is not checked against the
        /// declared fields.
        /// </summary>
        private static CodeMemberProperty BuildProperty(string name, string field, Type type)
        {
            CodeMemberProperty createdProperty = new CodeMemberProperty();
            createdProperty.Name = name;
            createdProperty.Type = new CodeTypeReference(type.FullName);
            createdProperty.Attributes = MemberAttributes.Public;
            createdProperty.GetStatements.Add(
                new CodeMethodReturnStatement(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), field)));
            createdProperty.SetStatements.Add(
                new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), field),
                                        new CodePropertySetValueReferenceExpression()));
            return createdProperty;
        }

       
        /// <summary>
        /// The generated parameterless constructor chains to the command constructor with a new
        /// XteeCommand built from a new Configuration, so both construction paths run the same
        /// setup.
        /// </summary>
        private static CodeTypeMember BuildDefaultConstructor()
        {
            CodeConstructor creator = new CodeConstructor();
            creator.Attributes = MemberAttributes.Public;
            creator.ChainedConstructorArgs.Add(new CodeObjectCreateExpression(typeof(XteeCommand), new CodeObjectCreateExpression(typeof(Configuration))));
            return creator;
        }
        /// <summary>
        /// The generated code stores the command first, then replaces producer with
        /// _command.Configuration.AlternateProducer only when that value is not null or empty.
        /// Otherwise the initial producer name stays.
        /// </summary>
        private static CodeTypeMember BuildConstructorWithCommand()
        {
            CodeConstructor create = new CodeConstructor();
            create.Attributes = MemberAttributes.Public;
            create.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IXteeCommand), "command"));
            CodeAssignStatement cmdAssignment = new CodeAssignStatement(
                new CodeFieldReferenceExpression(
                    new CodeThisReferenceExpression(), "_command"),
                new CodeSnippetExpression("command"));
            // The field name producer is a literal here and has to match the field created for
            // Producer in Build.
            CodeAssignStatement producerName = new CodeAssignStatement(
                new CodeFieldReferenceExpression(
                    new CodeThisReferenceExpression(), "producer"),
                new CodeSnippetExpression(
                    "_command.Configuration.AlternateProducer"));

            // The snippet "!string" is used as the invoke target so that the emitted condition
            // reads as a negated string.IsNullOrEmpty call.
            CodeMethodInvokeExpression producerIsNull =
                new CodeMethodInvokeExpression(new CodeSnippetExpression("!string"),
                                               "IsNullOrEmpty", new CodeSnippetExpression(
                                                                    "_command.Configuration.AlternateProducer"));

            create.Statements.Add(cmdAssignment);
            create.Statements.Add(new CodeConditionStatement(producerIsNull, producerName));
            return create;

        }

        /// <summary>
        /// Linear search that returns the first entry with a matching OperationName, or null when
        /// there is none. This is the same lookup as the Find call in Build.
        /// </summary>
        public static ServiceBindingInformation FindServiceBindingInfo(string operationName, List<ServiceBindingInformation> xteeserviceCodes)
        {
            foreach (ServiceBindingInformation info in xteeserviceCodes)
            {
                if (info.OperationName == operationName) return info;

            }
            return null;


        }
    }
}
