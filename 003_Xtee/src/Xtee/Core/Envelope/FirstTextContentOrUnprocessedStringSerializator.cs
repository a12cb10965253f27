/*
 * Turns a SOAP fault detail into either its plain text or, when the detail holds more structure,
 * an UnprocessedFaultDetail that keeps the raw XML, and writes string details back out. Read
 * captures the whole detail node and re-reads it with a fresh XmlReader. It looks for one text
 * value at most one element deep, and anything beyond that is kept as raw content.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Xtee.Core.Envelope
{
    public class FirstTextContentOrUnprocessedtDetailSerializer : IFaultDetailSerializer
    {
        public object Read(IXteeXmlReader xreader)
        {
            // The captured node is used both for re-reading here and as the raw content of any
            // UnprocessedFaultDetail.
            var readNode = xreader.ReadNode();

            using(var reader = XteeXmlReader.InternalCreate(readNode))
            {
                var content = AttemptToReadFirstTextContent(reader);

                if(content != null)
                {
                    // For example, <detail><msg> Oops </msg></detail> yields the string "Oops",
                    // while <detail><msg>Oops</msg><code>7</code></detail> yields an
                    // UnprocessedFaultDetail with Text "Oops".
                    if(content.WasOnlyContent)
                    {
                        return content.Value;
                    }

                    return new UnprocessedFaultDetail(content.Value, readNode);
                }
            }

            // No text was found at the first or second level, as when the first child element
            // holds only elements, so only the raw content is kept.
            return new UnprocessedFaultDetail(null, readNode);
        }


        private FirstTextContent AttemptToReadFirstTextContent(XmlReader reader)
        {
            // The first Read lands on the outer detail element and the second on its first child,
            // which is either an element holding text or text directly inside the detail.
            reader.Read();
            var startNode = reader.LocalName;
            reader.Read();

            if(reader.NodeType == XmlNodeType.Element)
            {
                var firstElement = reader.LocalName;
                reader.Read();

                if(IsTextContent(reader))
                {
                    return ReadTextContent(reader, firstElement, startNode);
                }
            }
            else if(IsTextContent(reader))
            {
                return ReadTextContent(reader, startNode, startNode);
            }

            return null;
        }

        private static FirstTextContent ReadTextContent(XmlReader reader, string firstElementNode, string startNode)
        {
            var value = reader.Value;
            reader.Read();

            // The text counts as the only content when its element's end comes next and the reader
            // then ends, either directly or after the outer element's end. For text directly
            // inside the detail both names are the same, so the first end-element check covers it.
            if(reader.LocalName == firstElementNode && reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();

                if(reader.EOF)
                    return new FirstTextContent(true, value);

                if(reader.LocalName == startNode && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                    if(reader.EOF)
                        return new FirstTextContent(true, value);
                }
            }
            return new FirstTextContent(false, value);
        }

        private static bool IsTextContent(XmlReader reader)
        {
            return reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA;
        }

        public void Write(object faultDetail, IXteeXmlWriter writer)
        {
            // A null detail marks the enclosing element, which FaultSerializer opens as detail,
            // with xsi:nil="1". A string becomes a faultDetail child in CDATA, and any other type
            // throws SerializationException.
            if(faultDetail != null)
            {
                if(!(faultDetail is string))
                {
                    throw new SerializationException("For now i am able to serialize only string as fault detail. You can replace me with a much smarter implementation.");   
                }
                writer.WriteElementCData("faultDetail", "", new Schema.XsdString((string)faultDetail).ToString());
            }
            else
            {
                writer.WriteAttributeString("xsi", "nil", null, "1");
            }
        }


        /// <summary>
        /// Holds the text found and whether it was the detail's only content. The value is trimmed
        /// of surrounding CR, LF, space and tab, and a null value becomes an empty string.
        /// </summary>
        private class FirstTextContent
        {
            public FirstTextContent(bool wasOnlyContent, string value)
            {
                WasOnlyContent = wasOnlyContent;
                Value = value == null ? String.Empty : value.Trim('\r', '\n', ' ', '\t');
            }

            public string Value { get; private set; }
            public bool WasOnlyContent { get; private set; }
        }
    }


    public class UnprocessedFaultDetail
    {
        public string Text { get; set; }
        public Stream UnprocessedContentStream { get; private set; }

        public UnprocessedFaultDetail(string text, Stream content)
        {
            Text = text;
            UnprocessedContentStream = content;
        }

        public override string ToString()
        {
            // Rewinds on every call so repeated calls print the full raw content again, which
            // relies on the stream supporting Seek.
            UnprocessedContentStream.Seek(0, SeekOrigin.Begin);
            // A non-empty Text is printed first, above the raw content.
            if(!String.IsNullOrEmpty(Text))
                return new System.Text.StringBuilder()
                .AppendLine(Text)
                .AppendLine("Was unable fully process Fault detail - following is entire raw content:")
                .AppendLine(new StreamReader(UnprocessedContentStream).ReadToEnd())
                .ToString();

            return new System.Text.StringBuilder()
                .AppendLine("Was unable to process Fault detail - following is entire raw content:")
                .AppendLine(new StreamReader(UnprocessedContentStream).ReadToEnd())
                .ToString();
        }
    }
}
