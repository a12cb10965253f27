/*
 * Drives generation of service-side and client-side code for one producer from a WSDL service
 * description. The constructor sets up three CodeDom namespaces. Depending on
 * compileImplToAssembly, it then creates either one .cs file and FileCompiler per namespace under
 * a fixed folder tree, or a single AssemblyCompiler holding all three. Build generates messages,
 * fills the namespaces with the client query class, service contract types and operation metainfo
 * list, adds shared imports and compiles. The constructor's mode decides which builders are
 * non-null for Build.
 */
namespace Xtee.CodeDom.Generator
{
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.IO;
    using System.Web.Services.Description;
    using System.Xml;
    using log4net;
    using global::Xtee.CodeDom.ClassBuilder;
    using global::Xtee.CodeDom.Utils;
    using global::Xtee.Core;
    using global::Xtee.Core.Utils;
    public class ServiceCodeGenerator
    {
        private readonly ICodeBuilder assemblyBuilder;
        private readonly ICodeBuilder clientBuilder;
        /// <summary>
        /// Build fills this with the client query class; in file mode it is written to the
        /// XteeQuery file.
        /// </summary>
        private readonly CodeNamespace clientQueryNamespace;
        private readonly bool compileImplToAssembly;
        private readonly ICodeBuilder contractBuilder;
        private readonly ICodeBuilder metainfoBuilder;
        private readonly string implOutputFolder;
        private readonly bool namely;
        /// <summary>
        /// Code namespace derived from the current context's target namespace. It also names the
        /// output subfolder and is imported into all three generated namespaces.
        /// </summary>
        private readonly string namespaze;
        private readonly XmlQualifiedName portType;
        private readonly string producer;
        private readonly CodeNamespace serviceContractQueryNamespace;
        /// <summary>
        /// Shares its name with serviceContractQueryNamespace but is a separate CodeNamespace
        /// object, so each is written through its own compile unit or added separately to the
        /// assembly.
        /// </summary>
        private readonly CodeNamespace metainfoListNamespace;
        private readonly ServiceDescription serviceDescription;
        private readonly bool useXteeStandardHeaderInsteadOfDescriptionFromWsdl;
        private readonly List<ServiceBindingInformation> xteeserviceCodes;

        private static readonly ILog log = LogManager.GetLogger(typeof(ServiceCodeGenerator));

        public ServiceCodeGenerator(string producer, List<ServiceBindingInformation> xteeserviceCodes,
                                    XmlQualifiedName portType, ServiceDescription servicedescr,
                                    string implOutputFolder, bool namely, bool compileImplToAssembly, bool useXteeStandardHeaderInsteadOfDescriptionFromWsdl)
        {
            this.useXteeStandardHeaderInsteadOfDescriptionFromWsdl = useXteeStandardHeaderInsteadOfDescriptionFromWsdl;
            this.compileImplToAssembly = compileImplToAssembly;
            this.namely = namely;

            // Both checks run before any folder or file is created, so an empty producer or output
            // folder throws ArgumentException without touching the disk.
            if (String.IsNullOrEmpty(producer))
                throw new ArgumentException("producer");

            if (String.IsNullOrEmpty(implOutputFolder))
                throw new ArgumentException("implOutputFolder");

            this.implOutputFolder = implOutputFolder;
            this.producer = producer;
            this.xteeserviceCodes = xteeserviceCodes;
            this.serviceDescription = servicedescr;
            this.portType = portType;

            namespaze = new XmlQualifiedName(string.Empty, Context.Current.TargetNamespace).ToCodeNamespace();
			clientQueryNamespace = new CodeNamespace("Xtee.XteeClient." + StringHelper.GetPascalCasing(this.producer));
			serviceContractQueryNamespace = new CodeNamespace("Xtee.XteeAdapter." + StringHelper.GetPascalCasing(this.producer));
			metainfoListNamespace = new CodeNamespace("Xtee.XteeAdapter." + StringHelper.GetPascalCasing(this.producer));

            // File mode creates the namespace folder with Serializers, Messages,
            // Messages\Interfaces and Messages\Serializers beneath it; folders that already exist
            // are left as they are.
            if (!compileImplToAssembly)
            {
                if (!Directory.Exists(implOutputFolder + "\\" + namespaze))
                    Directory.CreateDirectory(implOutputFolder + "\\" + namespaze);

                if (!Directory.Exists(implOutputFolder + "\\" + namespaze + "\\Serializers"))
                    Directory.CreateDirectory(implOutputFolder + "\\" + namespaze + "\\Serializers");

                if (!Directory.Exists(implOutputFolder + "\\" + namespaze + "\\Messages"))
                    Directory.CreateDirectory(implOutputFolder + "\\" + namespaze + "\\Messages");

                if (!Directory.Exists(implOutputFolder + "\\" + namespaze + "\\Messages\\Interfaces"))
                    Directory.CreateDirectory(implOutputFolder + "\\" + namespaze + "\\Messages\\Interfaces");

                if (!Directory.Exists(implOutputFolder + "\\" + namespaze + "\\Messages\\Serializers"))
                    Directory.CreateDirectory(implOutputFolder + "\\" + namespaze + "\\Messages\\Serializers");

                // Each FileCompiler writes its own file in the namespace folder: the producer's
                // XteeQuery and XteeService files and XteeOperationMetainfoList.cs. In this mode
                // assemblyBuilder stays null.
                clientBuilder = new FileCompiler(CreateCsFile(namespaze + "\\" + StringHelper.GetPascalCasing(this.producer) + "XteeQuery"));
                contractBuilder = new FileCompiler(CreateCsFile(namespaze + "\\" + StringHelper.GetPascalCasing(this.producer) + "XteeService"));
                metainfoBuilder = new FileCompiler(CreateCsFile(namespaze + "\\XteeOperationMetainfoList"));

                clientBuilder.CompileUnit.Namespaces.Add(clientQueryNamespace);
                contractBuilder.CompileUnit.Namespaces.Add(serviceContractQueryNamespace);
                metainfoBuilder.CompileUnit.Namespaces.Add(metainfoListNamespace);
            }

            else
            {
                // Assembly mode uses one AssemblyCompiler for the whole output folder, compiled
                // against the listed assemblies; the three per-file builders stay null.
                assemblyBuilder = new AssemblyCompiler(implOutputFolder);
                ((AssemblyCompiler) assemblyBuilder).ReferencedAssemblies = new[] {"Xtee.Core.dll", "System.dll", "System.Data.dll", "System.Xml.dll", "Xtee.Calc.Types.dll"};
                assemblyBuilder.CompileUnit.Namespaces.Add(clientQueryNamespace);
                assemblyBuilder.CompileUnit.Namespaces.Add(serviceContractQueryNamespace);
                assemblyBuilder.CompileUnit.Namespaces.Add(metainfoListNamespace);
            }
        
        }

        /// <summary>
        /// Creates an empty file when it is missing and closes the stream at once so no handle
        /// stays open; an existing file is left as is. Returns the full path
        /// implOutputFolder\filename.cs.
        /// </summary>
        private string CreateCsFile(string filename)
        {
            if (!File.Exists(implOutputFolder + "\\" + filename + ".cs"))
                File.Create(implOutputFolder + "\\" + filename + ".cs").Close();

            return implOutputFolder + "\\" + filename + ".cs";
        }

        /// <summary>
        /// Messages are generated first, then the namespaces are filled and given imports, and
        /// compilation runs last, after every type is in place. Each call adds the types to the
        /// same namespaces again.
        /// </summary>
        public void Build()
        {

            ClientQueryClassBuilder clientQueryBuilder = new ClientQueryClassBuilder(serviceDescription, namely);
            ContractBuilder serviceContractBuilder = new ContractBuilder(useXteeStandardHeaderInsteadOfDescriptionFromWsdl);
            OperationMetainfoListBuilder metainfoListBuilder = new OperationMetainfoListBuilder(portType, serviceDescription,
                                                                                                namespaze);
            MessageBuilder messageBuilder = new MessageBuilder(serviceDescription,
                                                               this.implOutputFolder, namespaze,
                                                               compileImplToAssembly, this.assemblyBuilder);

            log.Info("Generating messages");
            messageBuilder.GenerateMessages(StringHelper.GetPascalCasing(this.producer), portType, this.xteeserviceCodes);
            log.Info("Generating client stubs");

            clientQueryNamespace.Types.Add(clientQueryBuilder.Build(producer, portType, this.xteeserviceCodes));
            AddNamespazes(clientQueryNamespace);

            log.Info("Generating service stubs");
            serviceContractQueryNamespace.Types.AddRange(serviceContractBuilder.BuildObjects<CodeTypeDeclaration>(portType, serviceDescription).ToArray());
            AddNamespazes(serviceContractQueryNamespace);

            log.Info("Some operation metainfo");
            metainfoListNamespace.Types.Add(metainfoListBuilder.Build());
            AddNamespazes(metainfoListNamespace);

            // assemblyBuilder is null exactly when the constructor took file mode, so this branch
            // mirrors compileImplToAssembly.
            if (assemblyBuilder == null)
            {
                clientBuilder.Compile();
                contractBuilder.Compile();
                metainfoBuilder.Compile();
            }
            else
            {
                assemblyBuilder.Compile();
            }


        }

        /// <summary>
        /// Lets generated code use types from namespaze, Xtee.Core and the generic collections
        /// without qualifying them.
        /// </summary>
        private void AddNamespazes(CodeNamespace ns)
        {
            ns.Imports.Add(new CodeNamespaceImport(namespaze));
            ns.Imports.Add(new CodeNamespaceImport("global::Xtee.Core"));
            ns.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
        }
    }
}
