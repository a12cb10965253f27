/*
 * Converts a Configurations entity's Item list to and from XML as a run of "item" elements, with
 * each entry handled by the serializer that the metadata lookup returns for it. WriteXml walks the
 * list, skips null entries, and wraps each remaining entry in an item element tagged with the
 * XteeGenConfiguraton schema type. ReadXml expects the reader to be on the first item element; it
 * rebuilds the list in document order and adds null for nil elements. Any failure in either
 * direction is rethrown with the name of the element being processed.
 */
using Xtee.Core;
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Serializers {
    [XmlType(Name = "Configurations", Namespace = "http://XteeGen/XteeGenConfiguraton.xsd", Target = typeof(Configurations))]
    public class ConfigurationsSerializer :AbstractXteeSerializable {
        /// <summary>
        /// The entity whose Item list is written out, or replaced when reading.
        /// </summary>
        protected IConfigurations clazz;

        /// <summary>
        /// Create a new serializer for type ConfigurationsSerializer
        /// </summary>
        /// <param name="clazz">Entity that will be serialize</param>
        public ConfigurationsSerializer(IConfigurations clazz) 
        {
            this.clazz = clazz;
        }
        #region IXteeSerializable Members

        /// <summary>
        /// Serialize the type ConfigurationsSerializer to Xml using the specified Writer
        /// </summary>
        /// <param name="Writer"></param>
        public override void WriteXml(IXteeXmlWriter Writer) 
        {
            base.WriteXml(Writer);
            String errorMessage = string.Empty;
            try {
                // A null Item list writes no elements, because the null check is part of the loop
                // condition.
                for (int index = 0;clazz.Item != null && index < clazz.Item.Count; index++) {
                    // Null entries are dropped on write, so a list [a, null, b] becomes two item
                    // elements and reads back as a two-entry list.
                    if (clazz.Item[index] != null ){
                        errorMessage = @"item"; 
                        Writer.WriteStartElement(@"item");
                        Writer.WriteTypeAttribute("http://XteeGen/XteeGenConfiguraton.xsd", "XteeGenConfiguraton");
                        // The serializer from the entry's metadata writes the entry's content
                        // inside the open item element.
                        GetMetaData(clazz.Item[index]).NewSerializer(clazz.Item[index]).WriteXml(Writer);
                        Writer.WriteEndElement();
                    }                      
                }
                
            } catch (Exception e) {
                // errorMessage is still empty if the failure came before any item was started.
                throw new PropertyWriteException(errorMessage,this.GetType(), e);
            }
     
        }
        
        /// <summary>
        /// Deserialize the type ConfigurationsSerializer from Xml using the specified Reader
        /// </summary>
        /// <param name="Reader"></param>
        public override void ReadXml(IXteeXmlReader Reader) 
        {
            base.ReadXml(Reader);
            String errorMessage = string.Empty;
            try {                    
                errorMessage = @">>Configurations>item";
                // If the current element is not an item, Item is left exactly as it was and no
                // exception is thrown.
                if (Reader.LocalName == @"item") 
                {
                    // Any existing list is replaced, not appended to.
                    clazz.Item = new List<IXteeGenConfiguraton>();
                    // The loop ends at the parent's end tag or at the first sibling with another
                    // name. Each branch below must move the reader past the item element, or the
                    // loop would never advance.
                    while (Reader.NodeType != XmlNodeType.EndElement && Reader.LocalName == @"item")
                    {
                        if (!Reader.IsElementNil()) {                            
                            SerializationMetadata metadata = GetMetaData<IXteeGenConfiguraton>(Reader, "XteeGenConfiguraton", "http://XteeGen/XteeGenConfiguraton.xsd");
                            IXteeGenConfiguraton obj = metadata.NewEntity<IXteeGenConfiguraton>();
                            // The entity is added to the list before its fields are read.
                            clazz.Item.Add(obj);
                            // An empty <item/> gives an entity that is added but has none of its
                            // fields read; Skip moves past it.
                            if (!Reader.IsEmptyElement) {
                                Reader.ReadStartElement(@"item");                            
                                metadata.NewSerializer(obj).ReadXml(Reader);
                                Reader.ReadEndElement();
                            }
                            else {                                
                                Reader.Skip();
                            }
                        } else {
                            // A nil item keeps its slot as null, so list positions still match the
                            // document.
                            clazz.Item.Add(null);
                            Reader.Skip();                            
                        }                        
                    }
                
                }
            } catch (Exception e) {
                throw new PropertyAssignementException(errorMessage,this.GetType(), e);
            }
     
        }
        #endregion   
    }
}
