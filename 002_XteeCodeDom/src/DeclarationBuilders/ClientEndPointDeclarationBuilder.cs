/*
 * Generates the CodeDom declaration of a client adapter class for one service description. Build
 * creates the class and fills it from the Members iterator. Members yields properties for the
 * service identifier, protocol version and command, then one method per port operation from
 * AdapterMethodBuilder, then two constructors. PropertyMember objects add themselves to the class,
 * while plain CodeTypeMember objects go straight into its member list. The generated default
 * constructor chains to the one taking a command, so the two constructors are emitted together.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Client;
using Xtee.Core.Client.Config;
using Xtee.Core.Services.Description;
using Xtee.CodeDom.CodeBuilders;
using XsdIdentifiers = Xroad.Eu.Xsd.Identifiers;
using System.Xml;

namespace Xtee.CodeDom.DeclarationBuilders
{
    public class ClientEndPointDeclarationBuilder : CodeTypeDeclarationBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (ClientEndPointDeclarationBuilder));
        private readonly Description _description;
        private readonly bool _namely;
        private readonly string _adapterName;
        private ServiceInfo _serviceInfo;
        private List<XmlQualifiedName> _otherNamespaceDeclarations;

        /// <summary>
        /// namely and otherNamespaceDeclarations are only passed on to AdapterMethodBuilder for
        /// each operation; serviceInfo supplies the literal values written into the Service getter.
        /// </summary>
        public ClientEndPointDeclarationBuilder(Description description, bool namely, string adapterName, ServiceInfo serviceInfo , List<XmlQualifiedName> otherNamespaceDeclarations)
        {
            _description = description;
            _namely = namely;
            _adapterName = adapterName;
            _serviceInfo = serviceInfo;
            _otherNamespaceDeclarations = otherNamespaceDeclarations;
        }

        public override IEnumerable<CodeTypeDeclaration> Build()
        {
            var @class = new CodeTypeDeclaration(_adapterName.Pascalize() + "Adapter");

            // Members is a lazy iterator, so each OfType pass runs it again and builds new member
            // objects; the first pass keeps only PropertyMember items and the second only
            // CodeTypeMember items.
            Members.OfType<PropertyMember>().Each(x => x.AddTo(@class));
            Members.OfType<CodeTypeMember>().Each(x => @class.Members.Add(x));

            log.Info(Environment.NewLine);

            // Build yields a single declaration, and because the sequence is lazy nothing is built
            // until a caller enumerates it.
            yield return @class;
        }

        private IEnumerable Members
        {
            get
            {
                var protocolVersionType = typeof (string);
                var serviceTypeReference = typeof(XsdIdentifiers.XRoadServiceIdentifierType);

                // commandMember is created before any yield so that the constructor built at the
                // end can assign to its FieldName.
                var commandMember = new PropertyMember("XteeCommand", typeof (IXteeCommand));

                // The service identity is baked into the generated getter as a snippet object
                // initializer; each ServiceInfo value is written as a C# literal, so an unset
                // (null) value stays null.
                yield return new PropertyMember("Service", typeof(XsdIdentifiers.XRoadServiceIdentifierType),
                                                new CodeStatementCollection()
                                                {
                                                    new CodeMethodReturnStatement(new CodeSnippetExpression(string.Format("new {0}(){{ObjectType = {1}, XRoadInstance = {2},MemberClass = {3}, MemberCode = {4}, SubsystemCode = {5}}}",
                                                                                     new object[]
                                                                                         {
                                                                                             serviceTypeReference.FullName,
                                                                                             new CodePrimitiveExpression(_serviceInfo.ObjectType?.Value).ConvertToString(),
                                                                                             new CodePrimitiveExpression(_serviceInfo.XroadInstance).ConvertToString(),
                                                                                             new CodePrimitiveExpression(_serviceInfo.MemberClass).ConvertToString(),
                                                                                             new CodePrimitiveExpression(_serviceInfo.MemberCode).ConvertToString(),
                                                                                             new CodePrimitiveExpression(_serviceInfo.SubsystemCode).ConvertToString()
                                                    })))});

                yield return new PropertyMember("ProtocolVersion", protocolVersionType).WithFieldInitialization("4.0");

                yield return commandMember;

                // Operations for which AdapterMethodBuilder returns null are dropped, so the class
                // may hold fewer methods than the port has operations.
                foreach (var operation in _description.Port.Operations.Select(BuildAdapterMethod).WhereNotNull())
                    yield return operation;

                yield return BuildDefaultConstructor();

                yield return BuildConstructorWithCommand(commandMember);
            }
        }

        private static CodeTypeMember BuildDefaultConstructor()
        {
            var ctor = new CodeConstructor();
            ctor.Attributes = MemberAttributes.Public;
            // ChainedConstructorArgs emits a call to this(new XteeCommand(new Configuration())),
            // so the parameterless constructor relies on the IXteeCommand constructor built below.
            ctor.ChainedConstructorArgs.Add(new CodeObjectCreateExpression(typeof(XteeCommand), new CodeObjectCreateExpression(typeof(Configuration))));

            return ctor;
        }

        private static CodeTypeMember BuildConstructorWithCommand(PropertyMember commandMember)
        {
            var ctor = new CodeConstructor();
            ctor.Attributes = MemberAttributes.Public;
            ctor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IXteeCommand), "command"));

            // The command is stored directly in the property's backing field, named by
            // commandMember.FieldName, rather than through the property setter.
            var assignStatement = new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), commandMember.FieldName), new CodeSnippetExpression("command"));
            ctor.Statements.Add(assignStatement);

            return ctor;
        }

        private CodeTypeMember BuildAdapterMethod(Operation operation)
        {
            // Each call builds a fresh AdapterMethodBuilder for the operation and hands it the
            // namely flag and the extra namespace list.
            return new AdapterMethodBuilder(operation, _namely, _otherNamespaceDeclarations).Build();
        }
    }
}
