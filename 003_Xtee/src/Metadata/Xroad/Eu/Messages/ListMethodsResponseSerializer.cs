/*
 * Writes and reads a ListMethodsResponse as a listMethodsResponse element holding one serviceCode
 * child per service identifier. On write, each non-null list entry is wrapped in serviceCode,
 * given a type attribute when needed, and written by a serializer taken from its metadata. On
 * read, the list is recreated and filled with entities whose types come from metadata found on the
 * reader. The serializer works directly on the instance passed to its constructor. A null list or
 * a nil element raises NillableNotAllowedException.
 */
using Xtee.Core.Attributes;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xtee.Core.Envelope;
using Xtee.Core.Envelope.Header;
using System;
using System.Xml;


namespace Metadata.Xroad.Eu.Messages
{

    [global::Xtee.Core.Attributes.XmlType(Name="listMethodsResponse", Namespace="http://metadata.x-road.eu/", Target=typeof(ListMethodsResponse))]
    public class ListMethodsResponseSerializer : Xtee.Core.Types.AbstractXteeSerializable
    {
        protected ListMethodsResponse clazz;

        public ListMethodsResponseSerializer(ListMethodsResponse clazz)
        {
            this.clazz = clazz;
        }

        public override void WriteXmlAttributes(Xtee.Core.IXteeXmlWriter Writer)
        {
            base.WriteXmlAttributes(Writer);
        }

        public override void WriteXml(Xtee.Core.IXteeXmlWriter Writer)
        {
            base.WriteXml(Writer);
             // The wrapper element is opened before the null check, so a null list throws with the
             // element already started.
             Writer.WriteStartElement("listMethodsResponse");


			if (clazz.ListMethodsResponse0 != null) {
				for(int i=0; clazz.ListMethodsResponse0 != null && i < clazz.ListMethodsResponse0.Count; i++) {
					// Null entries are skipped: two identifiers plus one null give two serviceCode
					// children.
					if (clazz.ListMethodsResponse0[i] != null) {
          Writer.WriteStartElement("serviceCode");
          global::Xtee.Core.SerializationMetadata @__valueMetadata = GetMetaData(clazz.ListMethodsResponse0[i]);
          // Whether a type attribute appears is decided by ShouldWriteTypeAttribute from the
          // declared XRoadServiceIdentifierType and the entry's actual type.
          if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType),clazz.ListMethodsResponse0[i].GetType())) {
            Writer.WriteTypeAttribute(@__valueMetadata.TypeQualifiedName.Namespace, @__valueMetadata.TypeQualifiedName.Name);
          }
          Xtee.Core.Types.AbstractXteeSerializable @__valueSerializable = @__valueMetadata.NewSerializer(clazz.ListMethodsResponse0[i]);
          // The nested serializer writes attributes first, then content, since attributes cannot
          // follow child content.
          @__valueSerializable.WriteXmlAttributes(Writer);
          @__valueSerializable.WriteXml(Writer);
    			Writer.WriteEndElement();
					}
				}
			} else {
				throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : ListMethodsResponse0");
			}
      Writer.WriteEndElement();
		}

        public override void ReadXmlAttributes(Xtee.Core.IXteeXmlReader Reader)
        {
            base.ReadXmlAttributes(Reader);
        }

        public override void ReadXml(Xtee.Core.IXteeXmlReader Reader)
        {
            base.ReadXml(Reader);
                       // A differently named element falls through to UnExpectedElementException
                       // below.
                       if (Reader.LocalName == "listMethodsResponse")
            {
 			if (Reader.IsElementNil()) {
				throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>listMethodsResponse");
			}
            // A new list replaces the old one first, so an empty wrapper element reads as an empty
            // list rather than null.
            clazz.ListMethodsResponse0 = new System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
            if (!Reader.IsEmptyElement)
            {
              Reader.ReadStartElement("listMethodsResponse");

          // Reading continues only while the current node is a serviceCode start; any other node
          // ends the loop before the wrapper's end tag is consumed.
          while(Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.LocalName == "serviceCode"){
                      if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>>listMethodsResponse>serviceCode");
                      }
                      // The child's metadata comes from the reader, supplied with the
                      // XRoadServiceIdentifierType name and namespace.
                      global::Xtee.Core.SerializationMetadata @__valueMetadata = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>(Reader,"XRoadServiceIdentifierType","http://x-road.eu/xsd/identifiers");
                      global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType @__value = @__valueMetadata.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
                      // The entity is added before its content is read, so an empty serviceCode
                      // still adds a newly created entity to the list.
                      clazz.ListMethodsResponse0.Add(@__value);
                      if(!Reader.IsEmptyElement)
                      {
                          global::Xtee.Core.Types.AbstractXteeSerializable @__valueSerializable = @__valueMetadata.NewSerializer(@__value);
                          // Attributes are read on the start tag, which ReadStartElement then
                          // leaves behind.
                          @__valueSerializable.ReadXmlAttributes(Reader);
                          Reader.ReadStartElement("serviceCode");
                          @__valueSerializable.ReadXml(Reader);
                          Reader.ReadEndElement();
                      }else{
                          Reader.Skip();
                      }
          }
        Reader.ReadEndElement();
    			}else{
    				Reader.Skip();
    			}
        }else{
            throw new global::Xtee.Core.Exceptions.UnExpectedElementException(">>>listMethodsResponse",Reader.LocalName);
        }
    }   }
}
