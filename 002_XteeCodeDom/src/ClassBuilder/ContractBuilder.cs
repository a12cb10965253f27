/*
 * Builds CodeDom pieces for a service contract: string properties that read backing fields, and a
 * handler interface for one operation. BuildProperties and BuildObject are independent, and
 * neither one reads the flag stored by the constructor.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.Core.Utils;
using log4net;

namespace Xtee.CodeDom.ClassBuilder
{
	internal class ContractBuilder : BuilderBase
	{
		
		private static readonly ILog log = LogManager.GetLogger(typeof(ContractBuilder));
		private readonly bool useXteeStandardHeaderInsteadOfDescriptionFromWsdl;
		
		/// <summary>
		/// Stores the flag in a readonly field, so its value is fixed for the lifetime of the
		/// builder.
		/// </summary>
		public ContractBuilder(bool useXteeStandardHeaderInsteadOfDescriptionFromWsdl)
		{
			this.useXteeStandardHeaderInsteadOfDescriptionFromWsdl = useXteeStandardHeaderInsteadOfDescriptionFromWsdl;
		}
	
		/// <summary>
		/// Each property getter returns a field named after it with its first letter lowered, so the
		/// generated class must also declare those fields.
		/// </summary>
		public static List<CodeMemberProperty> BuildProperties(params string[] propertyNames)
		{
			var properties = new List<CodeMemberProperty>();
			foreach(var propname in propertyNames)
			{
				// Only GetStatements are filled, so CodeDom emits each property as read-only, with
				// no setter.
				var prop = new CodeMemberProperty();
				prop.Name = propname;
				prop.Type = new CodeTypeReference(typeof(string));
				prop.Attributes = MemberAttributes.Public;

				prop.GetStatements.Add(new CodeMethodReturnStatement(
					new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), propname.LowerFirstCharacter())));
				properties.Add(prop);
			}
			return properties;
		}

		/// <summary>
		/// For operation "Foo" with message classes FooIn and FooOut, this yields the interface
		/// FooServiceHandler : global::Xtee.Core.Adapter.IXteeServiceHandler&lt;FooIn,FooOut&gt;.
		/// The base type is a plain string, so both class names are inserted exactly as given.
		/// </summary>
		public override CodeObject BuildObject(string operationName, string inputMessageClassName, string outputMessageClassName)
		{
			CodeTypeDeclaration Handler = new CodeTypeDeclaration();
			Handler.Name = operationName + "ServiceHandler";
			Handler.IsInterface = true;
			var handlerBaseType = "global::Xtee.Core.Adapter.IXteeServiceHandler<" + inputMessageClassName + "," + outputMessageClassName + ">";

			Handler.BaseTypes.Add(handlerBaseType);

			return Handler;
		}
	}
}
