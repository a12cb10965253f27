/*
 * Holds the four parts of a SOAP-style fault read from XML, with HasFault telling a fault message
 * apart from a normal one.
 */
using System;
using System.Xml;

namespace Xtee.Core
{
  public struct NonTechnicalFault
  {
    public string Detail;
    public string Code;
    public string FaultString;
    public string Actor;

    /// <summary>
    /// Stays false unless ParseFault found one of the fault element names at the reader's position.
    /// </summary>
    public bool HasFault;

    public override string ToString()
    {
      return string.Format("Code: {0}\r\nFaultString: {1}\r\nDetail: {2}\r\nActor: {3}\r\n",
        Code,
        FaultString,
        Detail,
        Actor
        );
    }

    /// <summary>
    /// Fills a new value rather than this one. If the reader is not on a fault element, the result
    /// has HasFault false and the reader does not move. Otherwise sibling elements are read up to
    /// the parent's end tag, which is left unread; e.g. faultcode followed by faultstring sets Code
    /// and FaultString.
    /// </summary>
    public NonTechnicalFault ParseFault(XmlReader reader)
    {
      NonTechnicalFault fault = new NonTechnicalFault();
      if (reader.LocalName.ToLower() == "faultdetail" || reader.LocalName.ToLower() == "faultcode" || reader.LocalName.ToLower() == "faultstring" || reader.LocalName.ToLower() == "faultactor")
      {
        // we have fault --  message is fault message
        fault.HasFault = true;
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
          switch (reader.LocalName.ToLower())
          {
            // The entry test above names "faultdetail"; both it and "detail" carry the detail.
            case "detail":
            case "faultdetail":
              reader.MoveToContent();
              fault.Detail = reader.ReadElementString();
              reader.MoveToContent();
              break;
            case "faultcode":
              fault.Code = reader.ReadElementString();
              reader.MoveToContent();
              break;
            case "faultstring":
              fault.FaultString = reader.ReadElementString();
              reader.MoveToContent();
              break;
            case "faultactor":
              fault.Actor = reader.ReadElementString();
              reader.MoveToContent();
              break;
            default:
              // An unknown sibling is stepped over, so the loop always moves on.
              reader.Skip();
              reader.MoveToContent();
              break;
          }
        }
      }
      return fault;
    }
    #region Statics
    public static NonTechnicalFault ReadNonTechnicalError(XmlReader reader)
    {
      NonTechnicalFault fault = new NonTechnicalFault();
      // An empty element yields a value with HasFault false, without moving the reader.
      if (reader.IsEmptyElement) return fault;
      return fault.ParseFault(reader);
    }
    #endregion
  }
}
