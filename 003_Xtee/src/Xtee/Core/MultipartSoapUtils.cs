/*
 * Moves HTTP headers between incoming and outgoing messages, and reads and writes binary
 * attachments for SOAP multipart messages. The three CopyHeaders overloads pass along only names
 * listed by PassedHttpHeaders, apart from a few request properties. The attachment writers add the
 * file to the writer's output message and put a cid reference in the XML, either inside a XOP
 * Include element (MTOM) or as element text (swaRef). The readers work the other way: they take
 * the cid from the XML and look the file up in the reader's input message, which must not be null.
 */
using System.Collections.Specialized;
using Xtee.Core.Attachments;
using Xtee.Core.Exceptions;
using Xtee.Core.Mime;
using Xtee.Core.Mime.Message;
using log4net;
using System.Reflection;
using System;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml;

namespace Xtee.Core
{
  public static class MultipartSoapUtils
  {
    /// <summary>
    /// Namespace of the Include element that WriteMtomAttachment writes and ReadMtomAttachment
    /// takes the href from.
    /// </summary>
    public const string XopNamespace = "http://www.w3.org/2004/08/xop/include";
    
    
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Only headers in the PassedHttpHeaders list are copied; others are dropped. A copied header
    /// replaces the message's own (a new message already names its Content-Type).
    /// </summary>
    public static void CopyHeaders(NameValueCollection headers, ISoapMessage target)
    {
        NameValueCollection targetHeaders = target.Headers;
        foreach (string key in headers.Keys)
        {
            if (new PassedHttpHeaders().All().Contains(key, StringComparer.OrdinalIgnoreCase))
                targetHeaders[key] = headers[key];
        }
     }

    /// <summary>
    /// Named headers go to dedicated request properties, because HttpWebRequest does not accept
    /// them through its Headers collection; the rest are appended only when passed. Any failure,
    /// such as a target that is not an HttpWebRequest or a Keep-Alive value Convert.ToBoolean
    /// cannot parse, is logged, and only that header is skipped.
    /// </summary>
    public static void CopyHeaders(NameValueCollection headers, WebRequest target)
    {
        NameValueCollection targetHeaders = target.Headers;
        foreach (string key in headers.Keys)
        {
            try
            {

                if (string.Equals(key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    target.ContentType = headers[key];
                }
                else if (string.Equals(key, "User-Agent", StringComparison.OrdinalIgnoreCase))
                {
                    ((HttpWebRequest)target).UserAgent = headers[key];
                }
                else if (string.Equals(key, "Referer", StringComparison.OrdinalIgnoreCase))
                {
                    ((HttpWebRequest)target).Referer = headers[key];
                }
                else if (string.Equals(key, "Connection", StringComparison.OrdinalIgnoreCase))
                {
                    // Only the values keep-alive and close, in any case and with surrounding
                    // spaces, change KeepAlive; any other value leaves it as it was.
                    string connection = headers[key];
                    if(!string.IsNullOrEmpty(connection))
                    {
                        connection = connection.Trim().ToLower();
                        if(connection == "keep-alive")
                          ((HttpWebRequest)target).KeepAlive = true;
                        else if(connection == "close")
                          ((HttpWebRequest)target).KeepAlive = false;
                    }
                }
                else if (string.Equals(key, "Accept", StringComparison.OrdinalIgnoreCase))
                {
                    ((HttpWebRequest)target).Accept = headers[key];
                }
                else if (string.Equals(key, "Keep-Alive", StringComparison.OrdinalIgnoreCase))
                {
                    ((HttpWebRequest)target).KeepAlive = Convert.ToBoolean(headers[key]);
                }
                else
                {
                    if (new PassedHttpHeaders().All().Contains(key, StringComparer.OrdinalIgnoreCase))
                        targetHeaders.Add(key, headers[key]);
                }
            } catch (Exception e)
            {
              logger.Warn("Failed to copy header : " + key, e);
                // Ignore
            } 
        }
     }

     /// <summary>
     /// An exception from AddHeader is logged, and the remaining headers are still copied.
     /// </summary>
     public static void CopyHeaders(NameValueCollection headers, HttpResponse target)
     {
         foreach (string key in headers.Keys)
         {
             try
             {
                 if (new PassedHttpHeaders().All().Contains(key, StringComparer.OrdinalIgnoreCase))
                     target.AddHeader(key, headers[key]);
             }
             catch (Exception e)
             {
                 logger.Warn("Failed to copy header : " + key, e);
                 // Ignore
             }
         }
     }
     
     /// <summary>
     /// Nothing is written or attached when elementName is null or empty. A Content-ID header of
     /// &lt;abc@host&gt; becomes the href cid:abc@host.
     /// </summary>
     public static void WriteMtomAttachment(MultipartFile fileinfo, string elementName, IXteeXmlWriter writer, string expectedContentType) {
       if (string.IsNullOrEmpty(elementName)) return;

       var body = AddAttachment(writer.OutputMessage, fileinfo, AttachmentType.Mtom);
       string contentId = "cid:" + body.MessageHeaders["Content-ID"].TrimEnd('>').TrimStart('<');

       writer.WriteStartElement("inc", "Include", XopNamespace);
       writer.WriteAttributeString("href", contentId);
       writer.WriteEndElement();//xop include
     }

     /// <summary>
     /// Throws when the writer has no output message; the attachment is base64 encoded.
     /// </summary>
     static SoapAttachmentBody AddAttachment(ISoapMessage soapMessage, MultipartFile fileInfo, AttachmentType attachmentType)
     {
         if (soapMessage == null)
         {
             throw new ArgumentNullException("soapMessage", "Cannot serialize attachment , Output Soapmessage is null");
         }
         return soapMessage.AddAttachment(TransferEncoding.Base64, fileInfo, attachmentType);
     }

     /// <summary>
     /// Writes the cid reference as the current element's text, e.g. cid:abc@host, rather than as a
     /// child element.
     /// </summary>
     public static void WriteSwaRefAttachment(MultipartFile fileinfo, string elementName, IXteeXmlWriter writer) {
       if (string.IsNullOrEmpty(elementName)) return;

       var body = AddAttachment(writer.OutputMessage, fileinfo, AttachmentType.SwaRef);
       string contentId = "cid:" + body.MessageHeaders["Content-ID"].TrimEnd('>').TrimStart('<');
       writer.WriteString(contentId);
     }

     /// <summary>
     /// The prefix test ignores case, so cid:abc and CID:abc both pass. The first four characters
     /// are cut, leaving abc as the key for GetAttachment.
     /// </summary>
     private static MultipartFile ReadAttachment(string elementName, string cid, ISoapMessage inputMessage)
     {
         if (inputMessage == null)
                throw new ArgumentNullException("inMessage",
                    "Cannot deserialize attachment ,Input Soapmessage is null,element :["+elementName+"] has referenced embedded attachment with element string: [" +cid+"]");
         if (!cid.ToUpper().StartsWith("CID:"))
                throw new XteeXmlReaderException(
                    "element string should start with [cid:] ,but is [" + cid + "]", new Exception());

         return inputMessage.GetAttachment(cid.Remove(0, 4));
     }

     public static MultipartFile ReadMtomAttachment(string elementName, IXteeXmlReader reader, string expectedContentType) {
       // An empty element, <el/> or <el></el>, references no attachment.
       if (reader.IsEmptyElement)
       {
         reader.Read();
         return null;
       }
       reader.ReadStartElement(elementName);
       if (reader.NodeType == XmlNodeType.EndElement)
       {
         reader.ReadEndElement();
         return null;
       }

       // The reader is now on the XOP Include element; a missing or empty href gives a null file,
       // while the markup is still consumed.
       string contentId = reader.GetAttribute("href");
       MultipartFile file = null;
       if (!string.IsNullOrEmpty(contentId))
         file = ReadAttachment(elementName, contentId, reader.InputMessage);
       // A self-closing Include leaves the reader on the outer end tag, which matches elementName.
       // An Include with its own end tag stops on that tag, which is consumed here first.
       reader.Read();
       if (reader.LocalName != elementName) reader.ReadEndElement();

       reader.ReadEndElement();
       return file;
     }

     public static MultipartFile ReadSwaRefAttachment(string elementName, IXteeXmlReader reader) {
       // The element's text may be empty, in which case null is returned instead of looking up an
       // attachment.
       string attachmentHref = reader.ReadElementString(elementName);

       MultipartFile file = null;
       if (!string.IsNullOrEmpty(attachmentHref))
         file = ReadAttachment(elementName, attachmentHref, reader.InputMessage);

       return file;
     }
  }
}
