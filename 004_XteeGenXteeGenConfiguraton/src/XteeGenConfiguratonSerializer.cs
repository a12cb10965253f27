/*
 * Converts a configuration object with four string settings and one boolean flag to and from XML,
 * using a fixed element order: Name, WsdlPath, ModelOutputFolder, ImplOutputFolder,
 * GenerateOperationsNamely. The serializer wraps the object passed to its constructor: WriteXml
 * reads its properties, and ReadXml assigns them in place. Both methods call the base
 * implementation first. They then record the element being handled in a local string, so any
 * failure is rethrown wrapped with that element's name. Null or nil string values are rejected on
 * both paths.
 */
using System;
using Xtee.Core;
using Xtee.Core.IO;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;

namespace XteeGen.XteeGenConfiguraton
{
	/// <summary>
	/// XteeGenConfiguratonSerializer class implements the type XteeGenConfiguraton serializer
	/// </summary>
	[XmlType(TypeName="XteeGenConfiguraton",Namespace="http://XteeGen/XteeGenConfiguraton.xsd")]
	public class XteeGenConfiguratonSerializer : AbstractXteeSerializable
	{
		/// <summary>
		/// The wrapped object is shared with the caller, so ReadXml changes the caller's instance
		/// directly.
		/// </summary>
		protected IXteeGenConfiguraton	clazz;

		/// <summary>
		/// No null check is done here, so a null argument only fails later, inside the try blocks,
		/// and comes out as the wrapping exception.
		/// </summary>
		public XteeGenConfiguratonSerializer(IXteeGenConfiguraton	clazz	){
			this.clazz=clazz;
		}

		public override void WriteXml(IXteeXmlWriter Writer) 
		{
			base.WriteXml(Writer);
			// Holds the name of the element being written, so the exception rethrown at the end
			// can say which property failed.
			string assignedField="";
			try {
				assignedField="Name";
				Writer.WriteStartElement("Name");
				// A null string throws instead of being written as an empty or nil element, and
				// the start tag for it has already been written.
				if (clazz.Name != null) {
					Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema","string");
					Writer.WriteString(new XsdString(clazz.Name).ToString());
				}
				else
					throw new NillableNotAllowedException("Nullable is not allowed for element : Name");
				Writer.WriteEndElement();
				assignedField="WsdlPath";
				Writer.WriteStartElement("WsdlPath");
				if (clazz.WsdlPath != null) {
					Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema","string");
					Writer.WriteString(new XsdString(clazz.WsdlPath).ToString());
				}
				else
					throw new NillableNotAllowedException("Nullable is not allowed for element : WsdlPath");
				Writer.WriteEndElement();
				assignedField="ModelOutputFolder";
				Writer.WriteStartElement("ModelOutputFolder");
				if (clazz.ModelOutputFolder != null) {
					Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema","string");
					Writer.WriteString(new XsdString(clazz.ModelOutputFolder).ToString());
				}
				else
					throw new NillableNotAllowedException("Nullable is not allowed for element : ModelOutputFolder");
				Writer.WriteEndElement();
				assignedField="ImplOutputFolder";
				Writer.WriteStartElement("ImplOutputFolder");
				if (clazz.ImplOutputFolder != null) {
					Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema","string");
					Writer.WriteString(new XsdString(clazz.ImplOutputFolder).ToString());
				}
				else
					throw new NillableNotAllowedException("Nullable is not allowed for element : ImplOutputFolder");
				Writer.WriteEndElement();
				assignedField="GenerateOperationsNamely";
				Writer.WriteStartElement("GenerateOperationsNamely");
				// The flag is a value type, so it needs no null check and is always written.
				Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema","boolean");
				Writer.WriteString(new XsdBoolean(clazz.GenerateOperationsNamely).ToString());
				Writer.WriteEndElement();
			}catch(Exception exp){
				// Every failure is wrapped here, including the NillableNotAllowedException thrown
				// above.
				throw new PropertyWriteException(assignedField,GetType(),exp);
			}
		}

		public override void ReadXml(IXteeXmlReader Reader)
		{
			base.ReadXml(Reader);
			string currentNode=string.Empty;
			try { 
				currentNode=">>XteeGenConfiguraton>Name";
				// The reader must be positioned on Name once base.ReadXml returns. Any other
				// element, including one that is only out of order, stops the read.
				if (Reader.LocalName != "Name")
					throw new UnExpectedElementException(">>XteeGenConfiguraton>Name", Reader.LocalName);
				if (Reader.IsElementNil())
					throw new NillableNotAllowedException (">>XteeGenConfiguraton>Name");
				// The next check expects WsdlPath, so this read must consume the whole Name
				// element.
				clazz.Name = new XsdString(Reader.ReadElementString("Name")).Value;

				currentNode=">>XteeGenConfiguraton>WsdlPath";
				if (Reader.LocalName != "WsdlPath")
					throw new UnExpectedElementException(">>XteeGenConfiguraton>WsdlPath", Reader.LocalName);
				if (Reader.IsElementNil())
					throw new NillableNotAllowedException (">>XteeGenConfiguraton>WsdlPath");
				clazz.WsdlPath = new XsdString(Reader.ReadElementString("WsdlPath")).Value;

				currentNode=">>XteeGenConfiguraton>ModelOutputFolder";
				if (Reader.LocalName != "ModelOutputFolder")
					throw new UnExpectedElementException(">>XteeGenConfiguraton>ModelOutputFolder", Reader.LocalName);
				if (Reader.IsElementNil())
					throw new NillableNotAllowedException (">>XteeGenConfiguraton>ModelOutputFolder");
				clazz.ModelOutputFolder = new XsdString(Reader.ReadElementString("ModelOutputFolder")).Value;

				currentNode=">>XteeGenConfiguraton>ImplOutputFolder";
				if (Reader.LocalName != "ImplOutputFolder")
					throw new UnExpectedElementException(">>XteeGenConfiguraton>ImplOutputFolder", Reader.LocalName);
				if (Reader.IsElementNil())
					throw new NillableNotAllowedException (">>XteeGenConfiguraton>ImplOutputFolder");
				clazz.ImplOutputFolder = new XsdString(Reader.ReadElementString("ImplOutputFolder")).Value;

				currentNode=">>XteeGenConfiguraton>GenerateOperationsNamely";
				if (Reader.LocalName != "GenerateOperationsNamely")
					throw new UnExpectedElementException(">>XteeGenConfiguraton>GenerateOperationsNamely", Reader.LocalName);
				// The element is rejected when it is xsi:nil, even though the boolean property
				// itself can never be null.
				if (Reader.IsElementNil())
					throw new NillableNotAllowedException (">>XteeGenConfiguraton>GenerateOperationsNamely");
				clazz.GenerateOperationsNamely = new XsdBoolean(Reader.ReadElementString("GenerateOperationsNamely")).Value;
			}catch(Exception exp){
				// Properties read before the failure stay assigned on the object. For example, a
				// missing WsdlPath leaves Name set and reports ">>XteeGenConfiguraton>WsdlPath".
				throw new PropertyAssignementException(currentNode,this.GetType(),exp);
			}
		}
	}
}
