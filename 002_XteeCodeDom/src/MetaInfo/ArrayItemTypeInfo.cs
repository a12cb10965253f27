/*
 * Holds the description of one array item element: its schema type name, qualified name, complex
 * type description and element path, all set only by a constructor. The second constructor also
 * links a nested item, so nested arrays form a chain through ItemTypeInfo.
 */
using System.Xml;
using Xtee.CodeDom.MetaInfo;

namespace Xtee.CodeDom.MetaInfo
{
	public class ArrayItemTypeInfo
	{
		private readonly string elementPath = string.Empty;

		public ArrayItemTypeInfo(XmlQualifiedName elementSchemaType, XmlQualifiedName qname,
			ComplexTypeInfo typeInfo, string path)
		{
			ElementSchemaType = elementSchemaType;
			QualifiedName = qname;
			TypeInfo = typeInfo;
			elementPath = path;
		}

		public ArrayItemTypeInfo(XmlQualifiedName elementSchemaType, XmlQualifiedName qname, ComplexTypeInfo typeInfo,
			string path,
			ArrayItemTypeInfo arrayItem)
		{
			ItemTypeInfo = arrayItem;
			ElementSchemaType = elementSchemaType;
			QualifiedName = qname;
			TypeInfo = typeInfo;
			elementPath = path;
		}

		/// <summary>
		/// Null when the object was built with the first constructor.
		/// </summary>
		public ArrayItemTypeInfo ItemTypeInfo { get; private set; }

		public XmlQualifiedName ElementSchemaType { get; private set; }

		public XmlQualifiedName QualifiedName { get; private set; }

		public ComplexTypeInfo TypeInfo { get; private set; }

		public string ElementPath
		{
			get { return elementPath; }
		}
	}
}
