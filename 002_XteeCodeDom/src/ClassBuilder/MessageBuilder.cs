/*
 * Turns the messages of a WSDL service description into generated message classes, and offers
 * static lookups for an operation's input and output message names. Each message is loaded into
 * ClassInfo and written by ComplexTypeClassWriter. Depending on compileImplToAssembly, the output
 * goes either to three .cs files under the output folder or to the shared assembly compiler.
 * ClientQueryClassBuilder uses the static helpers to resolve each operation's messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Services.Description;
using System.Xml;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;
using log4net;

namespace Xtee.CodeDom.ClassBuilder
{
    public class MessageBuilder
    {
        private readonly ICodeBuilder builder;
        /// <summary>
        /// When this flag is true, builder has to be an AssemblyCompiler, because GenerateMessage
        /// casts it to that type.
        /// </summary>
        private readonly bool compileImplToAssembly;
        private readonly string implOutputFolder;
        private readonly string namespaze;    
        private readonly ServiceDescription serviceDescr;

        private static readonly ILog log = LogManager.GetLogger(typeof(MessageBuilder));

        public MessageBuilder(ServiceDescription serviceDescr, string implOutputFolder, string codeNamespaze,
                              bool compileImplToAssembly, ICodeBuilder builder)
        {
            this.builder = builder;
            this.compileImplToAssembly = compileImplToAssembly;
            namespaze = codeNamespaze;
            this.implOutputFolder = implOutputFolder;
            this.serviceDescr = serviceDescr;
        }

        /// <summary>
        /// Generates every message of the description, exactly as the parameterless overload does.
        /// </summary>
        public void GenerateMessages(string producer, XmlQualifiedName portType, List<ServiceBindingInformation> xteeserviceCodes)
        {
            GenerateMessages();
        }

        /// <summary>
        /// Scans all of the operation's messages, so if several inputs exist the last one wins.
        /// Throws when there is none, so callers never receive null.
        /// </summary>
        public static XmlQualifiedName GetInputMessageSchemaType(Operation operation)
        {
            
            XmlQualifiedName inp = null;
            foreach (OperationMessage message in operation.Messages)
            {
                
                if (message is OperationInput)
                {
                   inp = message.Message;

                }
            }
            if (inp == null) throw new Exception("Xtee input message not specified for operation [" + operation.Name + "] ");
            return inp;
        }

        /// <summary>
        /// Mirrors GetInputMessageSchemaType for OperationOutput, with the same last-one-wins rule
        /// and the same exception.
        /// </summary>
        public static XmlQualifiedName GetOutputMessageSchemaType(Operation operation)
        {
            
            XmlQualifiedName outp = null;
            foreach (OperationMessage message in operation.Messages)
            {

                if (message is OperationOutput)
                {
                    outp = message.Message;

                }
            }
            if (outp == null) throw new Exception("Xtee output message not specified for operation [" + operation.Name + "] ");
            return outp;

        }

        public void GenerateMessages()
        {
            log.Info(serviceDescr.Messages.Count + " messages found in namespace : " + Context.Current.TargetNamespace);
            foreach (Message message in serviceDescr.Messages) GenerateMessage(message);
        }

        /// <summary>
        /// Compares local names only and returns the first match, or null if none. Messages with
        /// the same name in different namespaces are therefore not told apart.
        /// </summary>
        public static Message GetMessage(XmlQualifiedName inp, ServiceDescription serviceDescr)
        {
            foreach (Message message in serviceDescr.Messages)
            {
                if (message.Name == inp.Name) return message;
            }
            return null;
        }

        private void GenerateMessage(Message inputmessage)
        {
            ClassInfo info = ClassInfo.Load(inputmessage);
            log.Info("\r\n");
            
            if (!compileImplToAssembly)
            {
                // Writes the message class, its I-prefixed interface and its Serializer class into
                // Messages, Messages\Interfaces and Messages\Serializers under the namespace
                // folder.
                ComplexTypeClassWriter writer = new ComplexTypeClassWriter(
                    new FileCompiler(CreateCsFile(namespaze + "\\Messages\\" + info.NameInfo.Name)),
                    new FileCompiler(CreateCsFile(namespaze + "\\Messages\\Interfaces\\I" + info.NameInfo.Name)),
                    new FileCompiler(
                        CreateCsFile(namespaze + "\\Messages\\Serializers\\" + info.NameInfo.Name + "Serializer")), info);
                writer.Build();
            }
            else
            {
                // This cast throws InvalidCastException if builder is not an AssemblyCompiler.
                ComplexTypeClassWriter writer = new ComplexTypeClassWriter((AssemblyCompiler)builder, info);
                writer.Build();    
            }
            
        }

        /// <summary>
        /// Builds the path implOutputFolder\filename.cs; for example, "out" and "Ns\Messages\Foo"
        /// give "out\Ns\Messages\Foo.cs". A missing file is created empty and its handle closed at
        /// once, while an existing file is left as is. The folders must already exist, since
        /// File.Create does not make them.
        /// </summary>
        private string CreateCsFile(string filename)
        {
            if (!File.Exists(implOutputFolder + "\\" + filename + ".cs")) File.Create(implOutputFolder + "\\" + filename + ".cs").Close();
            return implOutputFolder + "\\" + filename + ".cs";
        }
    }
}
