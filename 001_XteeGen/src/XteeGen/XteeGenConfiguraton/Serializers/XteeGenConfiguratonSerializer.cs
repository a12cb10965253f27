/*
 * Writes and reads a configuration entity as a fixed sequence of five child elements: Name,
 * WsdlPath, ModelOutputFolder, ImplOutputFolder and GenerateOperationsNamely. Each written element
 * carries a type attribute naming the XML Schema string or boolean type. Reading depends on order:
 * each step checks that the reader is on the expected element and consumes it, so a missing or
 * reordered element throws. Neither direction accepts null or nil for any field, and every error
 * is rethrown with the name or path of the field in progress.
 */
using Xtee.Core;
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces;
using System;
using System.Xml;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Serializers {
    [XmlType(Name = "XteeGenConfiguraton", Namespace = "http://XteeGen/XteeGenConfiguraton.xsd", Target = typeof(Entities.XteeGenConfiguraton))]
    public class XteeGenConfiguratonSerializer :AbstractXteeSerializable {
        /// <summary>
        /// The entity whose fields are written out or assigned while reading.
        /// </summary>
        protected IXteeGenConfiguraton clazz;

        /// <summary>
        /// Create a new serializer for type XteeGenConfiguratonSerializer
        /// </summary>
        /// <param name="clazz">Entity that will be serialize</param>
        public XteeGenConfiguratonSerializer(IXteeGenConfiguraton clazz) 
        {
            this.clazz = clazz;
        }
        #region IXteeSerializable Members

        /// <summary>
        /// Serialize the type XteeGenConfiguratonSerializer to Xml using the specified Writer
        /// </summary>
        /// <param name="Writer"></param>
        public override void WriteXml(IXteeXmlWriter Writer) 
        {
            base.WriteXml(Writer);
            String errorMessage = string.Empty;
            try {                
                // errorMessage is set before each element, so the wrapped exception names the
                // field that failed.
                errorMessage = @"Name"; 
                Writer.WriteStartElement(@"Name");
                // The Name start tag has already been written when a null value throws. The writer
                // is left holding an unclosed element, and the outer catch rethrows the error as
                // PropertyWriteException naming "Name".
                if (clazz.Name != null ) 
                {
                    Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
                    // XsdString gives the text form of the value that is written as element
                    // content.
                    Writer.WriteString((new XsdString(clazz.Name)).ToString());
                }
                else  
                {
                    throw new NillableNotAllowedException("Nullable is not allowed for element : Name");
                }
                Writer.WriteEndElement();
                

                errorMessage = @"WsdlPath"; 
                Writer.WriteStartElement(@"WsdlPath");
                // Same rule as Name: a null WsdlPath throws after its start tag is written.
                if (clazz.WsdlPath != null ) 
                {
                    Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
                    Writer.WriteString((new XsdString(clazz.WsdlPath)).ToString());
                }
                else  
                {
                    throw new NillableNotAllowedException("Nullable is not allowed for element : WsdlPath");
                }
                Writer.WriteEndElement();
                

                errorMessage = @"ModelOutputFolder"; 
                Writer.WriteStartElement(@"ModelOutputFolder");
                // A null ModelOutputFolder throws the same way, so no later elements are written.
                if (clazz.ModelOutputFolder != null ) 
                {
                    Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
                    Writer.WriteString((new XsdString(clazz.ModelOutputFolder)).ToString());
                }
                else  
                {
                    throw new NillableNotAllowedException("Nullable is not allowed for element : ModelOutputFolder");
                }
                Writer.WriteEndElement();
                

                errorMessage = @"ImplOutputFolder"; 
                Writer.WriteStartElement(@"ImplOutputFolder");
                // A null ImplOutputFolder likewise stops output before GenerateOperationsNamely.
                if (clazz.ImplOutputFolder != null ) 
                {
                    Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
                    Writer.WriteString((new XsdString(clazz.ImplOutputFolder)).ToString());
                }
                else  
                {
                    throw new NillableNotAllowedException("Nullable is not allowed for element : ImplOutputFolder");
                }
                Writer.WriteEndElement();
                

                errorMessage = @"GenerateOperationsNamely"; 
                // Unlike the string fields, this one has no null check, so the element is written
                // on every call that gets this far.
                Writer.WriteStartElement(@"GenerateOperationsNamely");                
                Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "boolean");
                Writer.WriteString((new XsdBoolean(clazz.GenerateOperationsNamely)).ToString());
                
                Writer.WriteEndElement();
                
                
            } catch (Exception e) {
                // Exceptions thrown above, including NillableNotAllowedException, reach the caller
                // only in wrapped form.
                throw new PropertyWriteException(errorMessage,this.GetType(), e);
            }
     
        }
        
        /// <summary>
        /// Deserialize the type XteeGenConfiguratonSerializer from Xml using the specified Reader
        /// </summary>
        /// <param name="Reader"></param>
        public override void ReadXml(IXteeXmlReader Reader) 
        {
            base.ReadXml(Reader);
            String errorMessage = string.Empty;
            try {                    
                // The reader must already be on the Name element. errorMessage uses a path form
                // here, unlike the plain names used in WriteXml.
                errorMessage = @">>XteeGenConfiguraton>Name";
                if (Reader.LocalName == @"Name")
                {
                    // A nil Name element throws instead of being read as an empty string.
                    if (Reader.IsElementNil()) 
                    {
                        throw new NillableNotAllowedException(">>XteeGenConfiguraton>Name");
                    }
                        // ReadElementString consumes the whole Name element, which leaves the
                        // reader where the next check expects WsdlPath.
                        clazz.Name = new XsdString(Reader.ReadElementString(@"Name")).Value;
                }
                else {
                    // For example, a document whose first element is WsdlPath fails here with both
                    // the expected path and the actual name.
                    throw new UnExpectedElementException(">>XteeGenConfiguraton>Name", Reader.LocalName);
                }

                errorMessage = @">>XteeGenConfiguraton>WsdlPath";
                if (Reader.LocalName == @"WsdlPath")
                {
                    if (Reader.IsElementNil()) 
                    {
                        throw new NillableNotAllowedException(">>XteeGenConfiguraton>WsdlPath");
                    }
                        // The reader moves on to ModelOutputFolder.
                        clazz.WsdlPath = new XsdString(Reader.ReadElementString(@"WsdlPath")).Value;
                }
                else {
                    throw new UnExpectedElementException(">>XteeGenConfiguraton>WsdlPath", Reader.LocalName);
                }

                errorMessage = @">>XteeGenConfiguraton>ModelOutputFolder";
                if (Reader.LocalName == @"ModelOutputFolder")
                {
                    if (Reader.IsElementNil()) 
                    {
                        throw new NillableNotAllowedException(">>XteeGenConfiguraton>ModelOutputFolder");
                    }
                        // The reader moves on to ImplOutputFolder.
                        clazz.ModelOutputFolder = new XsdString(Reader.ReadElementString(@"ModelOutputFolder")).Value;
                }
                else {
                    throw new UnExpectedElementException(">>XteeGenConfiguraton>ModelOutputFolder", Reader.LocalName);
                }

                errorMessage = @">>XteeGenConfiguraton>ImplOutputFolder";
                if (Reader.LocalName == @"ImplOutputFolder")
                {
                    if (Reader.IsElementNil()) 
                    {
                        throw new NillableNotAllowedException(">>XteeGenConfiguraton>ImplOutputFolder");
                    }
                        // The reader moves on to GenerateOperationsNamely.
                        clazz.ImplOutputFolder = new XsdString(Reader.ReadElementString(@"ImplOutputFolder")).Value;
                }
                else {
                    throw new UnExpectedElementException(">>XteeGenConfiguraton>ImplOutputFolder", Reader.LocalName);
                }

                // This is the last field; nothing after it is checked, so any trailing element is
                // left for the caller's reader.
                errorMessage = @">>XteeGenConfiguraton>GenerateOperationsNamely";
                if (Reader.LocalName == @"GenerateOperationsNamely")
                {
                    if (Reader.IsElementNil()) 
                    {
                        throw new NillableNotAllowedException(">>XteeGenConfiguraton>GenerateOperationsNamely");
                    }
                        // If parsing the boolean text throws, the catch below wraps that exception
                        // with this field's path.
                        clazz.GenerateOperationsNamely = new XsdBoolean(Reader.ReadElementString(@"GenerateOperationsNamely")).Value;
                }
                else {
                    throw new UnExpectedElementException(">>XteeGenConfiguraton>GenerateOperationsNamely", Reader.LocalName);
                }

            } catch (Exception e) {
                // Every failure, including the nil and unexpected-element exceptions above, is
                // rethrown as PropertyAssignementException carrying the path of the field being
                // read.
                throw new PropertyAssignementException(errorMessage,this.GetType(), e);
            }
     
        }
        #endregion   
    }
}
