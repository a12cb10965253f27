/*
 * Holds identifier records for central services, clients, global and local groups, security
 * categories, security servers, services and a general catch-all identifier, and pairs three of
 * them with serializers that map an instance to and from elements in the identifiers XML
 * namespace. Each record is a mutable set of strings plus an XRoadObjectType, with no validation
 * on set. A serializer wraps one record and reads or writes through its public properties, so
 * whatever the record holds at call time is what is written, and parsed values overwrite it. The
 * objectType attribute is handled by the attribute methods and the string fields by WriteXml and
 * ReadXml, which each call their base first. Reading requires the child elements in one fixed
 * order and throws on an absent required value, a nil element or an element out of place.
 */
using System;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Types;


namespace Xroad.Eu.Xsd.Identifiers
{
	#region XRoadCentralServiceIdentifierType Type
		
	/// <summary>
	/// Identifier made of an instance name and a service code, tagged by default with the object
	/// type CENTRALSERVICE.
	/// </summary>
	[Serializable]
	public class XRoadCentralServiceIdentifierType
	{
		private string __xRoadInstance;
		private string __serviceCode;
		/// <summary>
		/// Initialised before any constructor body runs, so the parameterless constructor gets
		/// CENTRALSERVICE, while the three-argument constructor overwrites it with its argument,
		/// including a null argument.
		/// </summary>
		private XRoadObjectType __objectType = new XRoadObjectType("CENTRALSERVICE");
		
		/// <summary>
		/// Leaves XRoadInstance and ServiceCode null, so both must be set before the serializer's
		/// WriteXml, which throws NillableNotAllowedException for either null value.
		/// </summary>
		public XRoadCentralServiceIdentifierType() {}

		public XRoadCentralServiceIdentifierType( XRoadObjectType objectType, string xRoadInstance, string serviceCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__serviceCode = serviceCode;
		}
	
		/// <summary>
		/// Copies through the source's virtual properties rather than its fields, so a subclass
		/// that overrides a getter controls what is copied; the object type is copied by reference,
		/// not rebuilt.
		/// </summary>
		protected XRoadCentralServiceIdentifierType (XRoadCentralServiceIdentifierType xRoadCentralServiceIdentifierType)
		{
			__objectType = xRoadCentralServiceIdentifierType.ObjectType;
			__xRoadInstance = xRoadCentralServiceIdentifierType.XRoadInstance;
			__serviceCode = xRoadCentralServiceIdentifierType.ServiceCode;
		}
		
		/// <summary>
		/// Settable to null; the serializer's WriteXmlAttributes then throws
		/// AttributeRequiredException because objectType is a required attribute.
		/// </summary>
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string ServiceCode 
		{
			get
			{
				return __serviceCode;
			}
			set
			{
				__serviceCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadClientIdentifierType Type
		
	/// <summary>
	/// Client identifier: instance, member class and member code are required for serialization,
	/// subsystem code is optional. Unlike the other typed identifiers here, it has no default
	/// object type.
	/// </summary>
	[Serializable]
	public class XRoadClientIdentifierType
	{
		/// <summary>
		/// No initializer, so ObjectType stays null after the parameterless constructor and writing
		/// attributes fails until it is set.
		/// </summary>
		private XRoadObjectType __objectType;
		private string __xRoadInstance;
		private string __memberClass;
		private string __memberCode;
		private string __subsystemCode;
		
		/// <summary>
		/// All fields start null; ObjectType, XRoadInstance, MemberClass and MemberCode must be
		/// assigned before the record can be written.
		/// </summary>
		public XRoadClientIdentifierType() {}

		public XRoadClientIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string subsystemCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__subsystemCode = subsystemCode;
		}

		/// <summary>
		/// Member-level form: SubsystemCode stays null, and the serializer then omits the
		/// subsystemCode element entirely instead of throwing.
		/// </summary>
		public XRoadClientIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
		}
	
		/// <summary>
		/// Copies all five values through the virtual getters of the source, so the two instances
		/// share the same XRoadObjectType reference afterwards.
		/// </summary>
		protected XRoadClientIdentifierType (XRoadClientIdentifierType xRoadClientIdentifierType)
		{
			__objectType = xRoadClientIdentifierType.ObjectType;
			__xRoadInstance = xRoadClientIdentifierType.XRoadInstance;
			__memberClass = xRoadClientIdentifierType.MemberClass;
			__memberCode = xRoadClientIdentifierType.MemberCode;
			__subsystemCode = xRoadClientIdentifierType.SubsystemCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string MemberClass 
		{
			get
			{
				return __memberClass;
			}
			set
			{
				__memberClass = value;
			}
		}
		public virtual string MemberCode 
		{
			get
			{
				return __memberCode;
			}
			set
			{
				__memberCode = value;
			}
		}
		/// <summary>
		/// The only optional value in this record; null means "no subsystem" and suppresses the
		/// element on write, while an empty string is still written as an empty element.
		/// </summary>
		public virtual string SubsystemCode 
		{
			get
			{
				return __subsystemCode;
			}
			set
			{
				__subsystemCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadGlobalGroupIdentifierType Type
		
	/// <summary>
	/// Global group identifier: an instance name and a group code, with the object type GLOBALGROUP
	/// by default.
	/// </summary>
	[Serializable]
	public class XRoadGlobalGroupIdentifierType
	{
		private string __xRoadInstance;
		private string __groupCode;
		private XRoadObjectType __objectType = new XRoadObjectType("GLOBALGROUP");
		
		public XRoadGlobalGroupIdentifierType() {}

		/// <summary>
		/// The objectType argument replaces the GLOBALGROUP default, so passing null leaves the
		/// record without an object type.
		/// </summary>
		public XRoadGlobalGroupIdentifierType( XRoadObjectType objectType, string xRoadInstance, string groupCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__groupCode = groupCode;
		}
	
		/// <summary>
		/// Copies through the virtual properties, as the other copy constructors in this namespace
		/// do.
		/// </summary>
		protected XRoadGlobalGroupIdentifierType (XRoadGlobalGroupIdentifierType xRoadGlobalGroupIdentifierType)
		{
			__objectType = xRoadGlobalGroupIdentifierType.ObjectType;
			__xRoadInstance = xRoadGlobalGroupIdentifierType.XRoadInstance;
			__groupCode = xRoadGlobalGroupIdentifierType.GroupCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string GroupCode 
		{
			get
			{
				return __groupCode;
			}
			set
			{
				__groupCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadIdentifierType Type
		
	/// <summary>
	/// Identifier holding the union of every field used by the narrower identifier types, so one
	/// instance can describe a member, subsystem, group, service, security category or server
	/// depending on which fields are filled.
	/// </summary>
	[Serializable]
	public class XRoadIdentifierType
	{
		/// <summary>
		/// No default, so a record from the parameterless constructor has a null object type until
		/// one is assigned.
		/// </summary>
		private XRoadObjectType __objectType;
		private string __xRoadInstance;
		private string __memberClass;
		private string __memberCode;
		private string __subsystemCode;
		private string __groupCode;
		private string __serviceCode;
		private string __serviceVersion;
		private string __securityCategoryCode;
		private string __serverCode;
		
		public XRoadIdentifierType() {}

		/// <summary>
		/// Fills every field; callers pass null for the parts that do not apply to the kind of
		/// object being identified.
		/// </summary>
		public XRoadIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string subsystemCode, string groupCode, string serviceCode, string serviceVersion, string securityCategoryCode, string serverCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__subsystemCode = subsystemCode;
			__groupCode = groupCode;
			__serviceCode = serviceCode;
			__serviceVersion = serviceVersion;
			__securityCategoryCode = securityCategoryCode;
			__serverCode = serverCode;
		}

		/// <summary>
		/// Eight-argument form: SubsystemCode and ServiceVersion are not assigned and stay null.
		/// </summary>
		public XRoadIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string groupCode, string serviceCode, string securityCategoryCode, string serverCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__groupCode = groupCode;
			__serviceCode = serviceCode;
			__securityCategoryCode = securityCategoryCode;
			__serverCode = serverCode;
		}
	
		/// <summary>
		/// Copies all ten values via the virtual getters, sharing the XRoadObjectType reference
		/// with the source.
		/// </summary>
		protected XRoadIdentifierType (XRoadIdentifierType xRoadIdentifierType)
		{
			__objectType = xRoadIdentifierType.ObjectType;
			__xRoadInstance = xRoadIdentifierType.XRoadInstance;
			__memberClass = xRoadIdentifierType.MemberClass;
			__memberCode = xRoadIdentifierType.MemberCode;
			__subsystemCode = xRoadIdentifierType.SubsystemCode;
			__groupCode = xRoadIdentifierType.GroupCode;
			__serviceCode = xRoadIdentifierType.ServiceCode;
			__serviceVersion = xRoadIdentifierType.ServiceVersion;
			__securityCategoryCode = xRoadIdentifierType.SecurityCategoryCode;
			__serverCode = xRoadIdentifierType.ServerCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string MemberClass 
		{
			get
			{
				return __memberClass;
			}
			set
			{
				__memberClass = value;
			}
		}
		public virtual string MemberCode 
		{
			get
			{
				return __memberCode;
			}
			set
			{
				__memberCode = value;
			}
		}
		public virtual string SubsystemCode 
		{
			get
			{
				return __subsystemCode;
			}
			set
			{
				__subsystemCode = value;
			}
		}
		public virtual string GroupCode 
		{
			get
			{
				return __groupCode;
			}
			set
			{
				__groupCode = value;
			}
		}
		public virtual string ServiceCode 
		{
			get
			{
				return __serviceCode;
			}
			set
			{
				__serviceCode = value;
			}
		}
		public virtual string ServiceVersion 
		{
			get
			{
				return __serviceVersion;
			}
			set
			{
				__serviceVersion = value;
			}
		}
		public virtual string SecurityCategoryCode 
		{
			get
			{
				return __securityCategoryCode;
			}
			set
			{
				__securityCategoryCode = value;
			}
		}
		public virtual string ServerCode 
		{
			get
			{
				return __serverCode;
			}
			set
			{
				__serverCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadLocalGroupIdentifierType Type
		
	/// <summary>
	/// Local group identifier: only a group code and an object type, with no instance, member or
	/// server fields; the default object type is LOCALGROUP.
	/// </summary>
	[Serializable]
	public class XRoadLocalGroupIdentifierType
	{
		private string __groupCode;
		private XRoadObjectType __objectType = new XRoadObjectType("LOCALGROUP");
		
		public XRoadLocalGroupIdentifierType() {}

		/// <summary>
		/// The objectType argument overrides the LOCALGROUP default, including with null.
		/// </summary>
		public XRoadLocalGroupIdentifierType( XRoadObjectType objectType, string groupCode ) {
			__objectType = objectType;
			__groupCode = groupCode;
		}
	
		protected XRoadLocalGroupIdentifierType (XRoadLocalGroupIdentifierType xRoadLocalGroupIdentifierType)
		{
			__objectType = xRoadLocalGroupIdentifierType.ObjectType;
			__groupCode = xRoadLocalGroupIdentifierType.GroupCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string GroupCode 
		{
			get
			{
				return __groupCode;
			}
			set
			{
				__groupCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadSecurityCategoryIdentifierType Type
		
	/// <summary>
	/// Security category identifier: an instance name and a category code, with the object type
	/// SECURITYCATEGORY by default.
	/// </summary>
	[Serializable]
	public class XRoadSecurityCategoryIdentifierType
	{
		private string __xRoadInstance;
		private string __securityCategoryCode;
		private XRoadObjectType __objectType = new XRoadObjectType("SECURITYCATEGORY");
		
		public XRoadSecurityCategoryIdentifierType() {}

		public XRoadSecurityCategoryIdentifierType( XRoadObjectType objectType, string xRoadInstance, string securityCategoryCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__securityCategoryCode = securityCategoryCode;
		}
	
		protected XRoadSecurityCategoryIdentifierType (XRoadSecurityCategoryIdentifierType xRoadSecurityCategoryIdentifierType)
		{
			__objectType = xRoadSecurityCategoryIdentifierType.ObjectType;
			__xRoadInstance = xRoadSecurityCategoryIdentifierType.XRoadInstance;
			__securityCategoryCode = xRoadSecurityCategoryIdentifierType.SecurityCategoryCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string SecurityCategoryCode 
		{
			get
			{
				return __securityCategoryCode;
			}
			set
			{
				__securityCategoryCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadSecurityServerIdentifierType Type
		
	/// <summary>
	/// Security server identifier: instance, member class, member code and server code, with the
	/// object type SERVER by default.
	/// </summary>
	[Serializable]
	public class XRoadSecurityServerIdentifierType
	{
		private string __xRoadInstance;
		private string __memberClass;
		private string __memberCode;
		private string __serverCode;
		private XRoadObjectType __objectType = new XRoadObjectType("SERVER");
		
		public XRoadSecurityServerIdentifierType() {}

		/// <summary>
		/// All four strings are taken as given; the objectType argument replaces the SERVER
		/// default.
		/// </summary>
		public XRoadSecurityServerIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string serverCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__serverCode = serverCode;
		}
	
		protected XRoadSecurityServerIdentifierType (XRoadSecurityServerIdentifierType xRoadSecurityServerIdentifierType)
		{
			__objectType = xRoadSecurityServerIdentifierType.ObjectType;
			__xRoadInstance = xRoadSecurityServerIdentifierType.XRoadInstance;
			__memberClass = xRoadSecurityServerIdentifierType.MemberClass;
			__memberCode = xRoadSecurityServerIdentifierType.MemberCode;
			__serverCode = xRoadSecurityServerIdentifierType.ServerCode;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string MemberClass 
		{
			get
			{
				return __memberClass;
			}
			set
			{
				__memberClass = value;
			}
		}
		public virtual string MemberCode 
		{
			get
			{
				return __memberCode;
			}
			set
			{
				__memberCode = value;
			}
		}
		public virtual string ServerCode 
		{
			get
			{
				return __serverCode;
			}
			set
			{
				__serverCode = value;
			}
		}
		
	}
	#endregion
	#region XRoadServiceIdentifierType Type
		
	/// <summary>
	/// Service identifier: instance, member class, member code, optional subsystem code, service
	/// code and service version, with the object type SERVICE by default.
	/// </summary>
	[Serializable]
	public class XRoadServiceIdentifierType
	{
		private string __xRoadInstance;
		private string __memberClass;
		private string __memberCode;
		private string __subsystemCode;
		private string __serviceCode;
		private string __serviceVersion;
		private XRoadObjectType __objectType = new XRoadObjectType("SERVICE");
		
		public XRoadServiceIdentifierType() {}

		public XRoadServiceIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string subsystemCode, string serviceCode, string serviceVersion ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__subsystemCode = subsystemCode;
			__serviceCode = serviceCode;
			__serviceVersion = serviceVersion;
		}

		/// <summary>
		/// Five-argument form for a service owned directly by a member: SubsystemCode and
		/// ServiceVersion remain null.
		/// </summary>
		public XRoadServiceIdentifierType( XRoadObjectType objectType, string xRoadInstance, string memberClass, string memberCode, string serviceCode ) {
			__objectType = objectType;
			__xRoadInstance = xRoadInstance;
			__memberClass = memberClass;
			__memberCode = memberCode;
			__serviceCode = serviceCode;
		}
	
		/// <summary>
		/// Copies all seven values via the virtual getters; ObjectType is shared by reference with
		/// the source.
		/// </summary>
		protected XRoadServiceIdentifierType (XRoadServiceIdentifierType xRoadServiceIdentifierType)
		{
			__objectType = xRoadServiceIdentifierType.ObjectType;
			__xRoadInstance = xRoadServiceIdentifierType.XRoadInstance;
			__memberClass = xRoadServiceIdentifierType.MemberClass;
			__memberCode = xRoadServiceIdentifierType.MemberCode;
			__subsystemCode = xRoadServiceIdentifierType.SubsystemCode;
			__serviceCode = xRoadServiceIdentifierType.ServiceCode;
			__serviceVersion = xRoadServiceIdentifierType.ServiceVersion;
		}
		
		public virtual XRoadObjectType ObjectType 
		{
			get
			{
				return __objectType;
			}
			set
			{
				__objectType = value;
			}
		}
		public virtual string XRoadInstance 
		{
			get
			{
				return __xRoadInstance;
			}
			set
			{
				__xRoadInstance = value;
			}
		}
		public virtual string MemberClass 
		{
			get
			{
				return __memberClass;
			}
			set
			{
				__memberClass = value;
			}
		}
		public virtual string MemberCode 
		{
			get
			{
				return __memberCode;
			}
			set
			{
				__memberCode = value;
			}
		}
		public virtual string SubsystemCode 
		{
			get
			{
				return __subsystemCode;
			}
			set
			{
				__subsystemCode = value;
			}
		}
		public virtual string ServiceCode 
		{
			get
			{
				return __serviceCode;
			}
			set
			{
				__serviceCode = value;
			}
		}
		public virtual string ServiceVersion 
		{
			get
			{
				return __serviceVersion;
			}
			set
			{
				__serviceVersion = value;
			}
		}
		
	}
	#endregion
		
		#region XRoadCentralServiceIdentifierType Serializer

		/// <summary>
		/// The XmlType attribute binds this serializer to XRoadCentralServiceIdentifierType under
		/// the name and namespace given here, so the serialization framework can pick it for that
		/// target type.
		/// </summary>
		[XmlType(Name="XRoadCentralServiceIdentifierType", Namespace="http://x-road.eu/xsd/identifiers", Target=typeof(XRoadCentralServiceIdentifierType))]
		public class XRoadCentralServiceIdentifierTypeSerializer : AbstractXteeSerializable
		{
			/// <summary>
			/// The record being serialized; every read and write goes straight to its properties,
			/// so the serializer holds no state of its own.
			/// </summary>
			protected XRoadCentralServiceIdentifierType clazz;
			/// <summary>
			/// No null check: a null record is accepted here and only fails with
			/// NullReferenceException when a read or write method first touches it.
			/// </summary>
			public XRoadCentralServiceIdentifierTypeSerializer(XRoadCentralServiceIdentifierType clazz):base()
			{
				this.clazz = clazz;
			}
			
			/// <summary>
			/// Writes the required objectType attribute after the base attributes; the namespace
			/// prefix is looked up from the writer on each call, so the namespace has to be in
			/// scope on the writer already.
			/// </summary>
			public override void WriteXmlAttributes(IXteeXmlWriter Writer)
			{
				base.WriteXmlAttributes(Writer);
				
				if (this.clazz.ObjectType != null)
				{
					Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers",new XRoadObjectType(this.clazz.ObjectType).ToString());
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadCentralServiceIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Writes xRoadInstance then serviceCode, always in that order, since ReadXml expects
			/// exactly this order back.
			/// </summary>
			public override void WriteXml(IXteeXmlWriter Writer)
			{
				base.WriteXml(Writer);
				
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "xRoadInstance", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.XRoadInstance != null)
				{
					Writer.WriteString(new XsdString(this.clazz.XRoadInstance).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : XRoadInstance");
				}
				
				Writer.WriteEndElement();
	
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serviceCode", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.ServiceCode != null)
				{
					Writer.WriteString(new XsdString(this.clazz.ServiceCode).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : ServiceCode");
				}
				
				Writer.WriteEndElement();
	
			}

			/// <summary>
			/// Reads objectType from the attribute in the identifiers namespace; GetAttribute
			/// yields null when absent, which is turned into AttributeRequiredException.
			/// </summary>
			public override void ReadXmlAttributes(IXteeXmlReader Reader)
			{
				base.ReadXmlAttributes(Reader);
				
				string objectTypeStr = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if(objectTypeStr != null)
				{
					this.clazz.ObjectType = new XRoadObjectType(objectTypeStr);
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadCentralServiceIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Expects the reader to be on the first child element when called, and consumes
			/// xRoadInstance then serviceCode strictly in that order; for example, a serviceCode
			/// arriving first throws UnExpectedElementException naming xRoadInstance.
			/// </summary>
			public override void ReadXml(IXteeXmlReader Reader)
			{
				base.ReadXml(Reader);
				
				if(Reader.LocalName == "xRoadInstance")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>xRoadInstance");
					}
					
					// ReadElementString consumes the whole element and moves the reader on, which
					// is what lets the next LocalName check see the following sibling.
					this.clazz.XRoadInstance = new XsdString(Reader.ReadElementString("xRoadInstance", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>xRoadInstance", Reader.LocalName);
				}	
				
				
				if(Reader.LocalName == "serviceCode")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serviceCode");
					}
					
					this.clazz.ServiceCode = new XsdString(Reader.ReadElementString("serviceCode", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>serviceCode", Reader.LocalName);
				}	
				
			}

		}
		#endregion
		#region XRoadClientIdentifierType Serializer

		/// <summary>
		/// Binds this serializer to XRoadClientIdentifierType in the identifiers namespace,
		/// handling three required child elements and one optional one.
		/// </summary>
		[XmlType(Name="XRoadClientIdentifierType", Namespace="http://x-road.eu/xsd/identifiers", Target=typeof(XRoadClientIdentifierType))]
		public class XRoadClientIdentifierTypeSerializer : AbstractXteeSerializable
		{
			protected XRoadClientIdentifierType clazz;
			public XRoadClientIdentifierTypeSerializer(XRoadClientIdentifierType clazz):base()
			{
				this.clazz = clazz;
			}
			
			public override void WriteXmlAttributes(IXteeXmlWriter Writer)
			{
				base.WriteXmlAttributes(Writer);
				
				// Fails for a record built with the parameterless constructor unless ObjectType
				// was set, since this type has no default.
				if (this.clazz.ObjectType != null)
				{
					Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers",new XRoadObjectType(this.clazz.ObjectType).ToString());
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadClientIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Writes xRoadInstance, memberClass and memberCode unconditionally, then subsystemCode
			/// only when present, matching the order ReadXml checks.
			/// </summary>
			public override void WriteXml(IXteeXmlWriter Writer)
			{
				base.WriteXml(Writer);
				
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "xRoadInstance", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.XRoadInstance != null)
				{
					Writer.WriteString(new XsdString(this.clazz.XRoadInstance).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : XRoadInstance");
				}
				
				Writer.WriteEndElement();
	
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "memberClass", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.MemberClass != null)
				{
					Writer.WriteString(new XsdString(this.clazz.MemberClass).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : MemberClass");
				}
				
				Writer.WriteEndElement();
	
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "memberCode", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.MemberCode != null)
				{
					Writer.WriteString(new XsdString(this.clazz.MemberCode).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : MemberCode");
				}
				
				Writer.WriteEndElement();
	
				// Optional element: when SubsystemCode is null nothing is written for it, not even
				// an empty or nil element.
				if (this.clazz.SubsystemCode != null)
				{
					Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "subsystemCode", "http://x-road.eu/xsd/identifiers");
					
					Writer.WriteString(new XsdString(this.clazz.SubsystemCode).ToString());
				
					Writer.WriteEndElement();
	
				}	
				
				
			}

			/// <summary>
			/// Same attribute rule as the other serializers: objectType must be present or
			/// AttributeRequiredException is thrown.
			/// </summary>
			public override void ReadXmlAttributes(IXteeXmlReader Reader)
			{
				base.ReadXmlAttributes(Reader);
				
				string objectTypeStr = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if(objectTypeStr != null)
				{
					this.clazz.ObjectType = new XRoadObjectType(objectTypeStr);
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadClientIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Reads the three required elements in fixed order, each rejecting nil and a wrong
			/// element name, then takes subsystemCode only if it is the next element.
			/// </summary>
			public override void ReadXml(IXteeXmlReader Reader)
			{
				base.ReadXml(Reader);
				
				if(Reader.LocalName == "xRoadInstance")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>xRoadInstance");
					}
					
					this.clazz.XRoadInstance = new XsdString(Reader.ReadElementString("xRoadInstance", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>xRoadInstance", Reader.LocalName);
				}	
				
				
				if(Reader.LocalName == "memberClass")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>memberClass");
					}
					
					this.clazz.MemberClass = new XsdString(Reader.ReadElementString("memberClass", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>memberClass", Reader.LocalName);
				}	
				
				
				if(Reader.LocalName == "memberCode")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>memberCode");
					}
					
					this.clazz.MemberCode = new XsdString(Reader.ReadElementString("memberCode", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>memberCode", Reader.LocalName);
				}	
				
				// If the next element is not subsystemCode no error is raised and SubsystemCode
				// keeps the value it had before reading; a present but nil subsystemCode still
				// throws.
				if(Reader.LocalName == "subsystemCode")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>subsystemCode");
					}
				
				
					this.clazz.SubsystemCode = new XsdString(Reader.ReadElementString("subsystemCode", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				
			}

		}
		#endregion
		#region XRoadGlobalGroupIdentifierType Serializer

		/// <summary>
		/// Binds this serializer to XRoadGlobalGroupIdentifierType in the identifiers namespace;
		/// both child elements are required.
		/// </summary>
		[XmlType(Name="XRoadGlobalGroupIdentifierType", Namespace="http://x-road.eu/xsd/identifiers", Target=typeof(XRoadGlobalGroupIdentifierType))]
		public class XRoadGlobalGroupIdentifierTypeSerializer : AbstractXteeSerializable
		{
			protected XRoadGlobalGroupIdentifierType clazz;
			public XRoadGlobalGroupIdentifierTypeSerializer(XRoadGlobalGroupIdentifierType clazz):base()
			{
				this.clazz = clazz;
			}
			
			public override void WriteXmlAttributes(IXteeXmlWriter Writer)
			{
				base.WriteXmlAttributes(Writer);
				
				// Writes objectType, which defaults to GLOBALGROUP, so only a record whose
				// ObjectType was explicitly set to null fails here.
				if (this.clazz.ObjectType != null)
				{
					Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers",new XRoadObjectType(this.clazz.ObjectType).ToString());
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadGlobalGroupIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Writes xRoadInstance then groupCode, the same order ReadXml enforces.
			/// </summary>
			public override void WriteXml(IXteeXmlWriter Writer)
			{
				base.WriteXml(Writer);
				
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "xRoadInstance", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.XRoadInstance != null)
				{
					Writer.WriteString(new XsdString(this.clazz.XRoadInstance).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : XRoadInstance");
				}
				
				Writer.WriteEndElement();
	
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "groupCode", "http://x-road.eu/xsd/identifiers");
					
				if (this.clazz.GroupCode != null)
				{
					Writer.WriteString(new XsdString(this.clazz.GroupCode).ToString());
				}
				else
				{	
					throw new NillableNotAllowedException("Nullable is not allowed for element : GroupCode");
				}
				
				Writer.WriteEndElement();
	
			}

			public override void ReadXmlAttributes(IXteeXmlReader Reader)
			{
				base.ReadXmlAttributes(Reader);
				
				// A missing attribute gives null and raises AttributeRequiredException; any string
				// present is passed to XRoadObjectType unchecked here.
				string objectTypeStr = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if(objectTypeStr != null)
				{
					this.clazz.ObjectType = new XRoadObjectType(objectTypeStr);
				}
				else
				{
					throw new AttributeRequiredException(">>XRoadGlobalGroupIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Consumes xRoadInstance then groupCode in strict order; a nil value or a different
			/// element at either position throws before the record is changed for that field.
			/// </summary>
			public override void ReadXml(IXteeXmlReader Reader)
			{
				base.ReadXml(Reader);
				
				if(Reader.LocalName == "xRoadInstance")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>xRoadInstance");
					}
					
					this.clazz.XRoadInstance = new XsdString(Reader.ReadElementString("xRoadInstance", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>xRoadInstance", Reader.LocalName);
				}	
				
				
				if(Reader.LocalName == "groupCode")
				{
					if(Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>groupCode");
					}
					
					this.clazz.GroupCode = new XsdString(Reader.ReadElementString("groupCode", "http://x-road.eu/xsd/identifiers")).Value;
	
				}
				else
				{
					throw new UnExpectedElementException(">>>groupCode", Reader.LocalName);
				}	
				
			}

		}
		#endregion
	}
