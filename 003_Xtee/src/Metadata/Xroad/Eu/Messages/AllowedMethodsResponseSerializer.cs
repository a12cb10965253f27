/*
 * Writes and reads an AllowedMethodsResponse as an allowedMethodsResponse element with one
 * serviceCode child per service identifier. Writing walks the wrapped list, skips null entries and
 * delegates each identifier's content to a serializer obtained from its metadata. Reading rebuilds
 * the list the same way, taking each entity's type from metadata looked up on the reader. The
 * wrapped instance is set once in the constructor and both directions act on it directly, so
 * reading replaces its list. A null list on write, or a nil element on read, raises
 * NillableNotAllowedException.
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

    [global::Xtee.Core.Attributes.XmlType(Name="allowedMethodsResponse", Namespace="http://metadata.x-road.eu/", Target=typeof(AllowedMethodsResponse))]
    public class AllowedMethodsResponseSerializer : Xtee.Core.Types.AbstractXteeSerializable
    {
        protected AllowedMethodsResponse clazz;

        public AllowedMethodsResponseSerializer(AllowedMethodsResponse clazz)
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
             // The wrapper start tag is written before the null check, so a null list throws after
             // the element is already open.
             Writer.WriteStartElement("allowedMethodsResponse");


			if (clazz.AllowedMethodsResponse0 != null) {
				for(int i=0; clazz.AllowedMethodsResponse0 != null && i < clazz.AllowedMethodsResponse0.Count; i++) {
					// Null entries are dropped: a list of three identifiers with one null produces
					// two serviceCode elements.
					if (clazz.AllowedMethodsResponse0[i] != null) {
          Writer.WriteStartElement("serviceCode");
          global::Xtee.Core.SerializationMetadata @__valueMetadata = GetMetaData(clazz.AllowedMethodsResponse0[i]);
          // A type attribute is emitted only when ShouldWriteTypeAttribute reports one is needed
          // for this entry's runtime type against the declared XRoadServiceIdentifierType.
          if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType),clazz.AllowedMethodsResponse0[i].GetType())) {
            Writer.WriteTypeAttribute(@__valueMetadata.TypeQualifiedName.Namespace, @__valueMetadata.TypeQualifiedName.Name);
          }
          Xtee.Core.Types.AbstractXteeSerializable @__valueSerializable = @__valueMetadata.NewSerializer(clazz.AllowedMethodsResponse0[i]);
          // Attributes must be written before element content, so WriteXmlAttributes comes before
          // WriteXml on the nested serializer.
          @__valueSerializable.WriteXmlAttributes(Writer);
          @__valueSerializable.WriteXml(Writer);
    			Writer.WriteEndElement();
					}
				}
			} else {
				throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : AllowedMethodsResponse0");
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
                       // Any other current element name is rejected with
                       // UnExpectedElementException in the final branch.
                       if (Reader.LocalName == "allowedMethodsResponse")
            {
 			if (Reader.IsElementNil()) {
				throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>allowedMethodsResponse");
			}
            // The list is replaced before any child is read, so an empty allowedMethodsResponse
            // element yields an empty list, never null.
            clazz.AllowedMethodsResponse0 = new System.Collections.Generic.List<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
            if (!Reader.IsEmptyElement)
            {
              Reader.ReadStartElement("allowedMethodsResponse");

          // The loop ends at the wrapper's end tag or at the first child not named serviceCode,
          // after which the wrapper's end tag is read.
          while(Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.LocalName == "serviceCode"){
                      if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>>allowedMethodsResponse>serviceCode");
                      }
                      // Metadata for the child is resolved from the reader, given the type name
                      // and namespace of XRoadServiceIdentifierType.
                      global::Xtee.Core.SerializationMetadata @__valueMetadata = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>(Reader,"XRoadServiceIdentifierType","http://x-road.eu/xsd/identifiers");
                      global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType @__value = @__valueMetadata.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
                      // Each entity is added before its content is read, so an empty serviceCode
                      // still contributes a freshly created entity.
                      clazz.AllowedMethodsResponse0.Add(@__value);
                      if(!Reader.IsEmptyElement)
                      {
                          global::Xtee.Core.Types.AbstractXteeSerializable @__valueSerializable = @__valueMetadata.NewSerializer(@__value);
                          // Attributes are read while the reader still sits on the start tag,
                          // before ReadStartElement moves past it.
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
            throw new global::Xtee.Core.Exceptions.UnExpectedElementException(">>>allowedMethodsResponse",Reader.LocalName);
        }
    }   }
}
