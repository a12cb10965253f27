/*
 * A multipart body made of a list of MIME parts, preamble and postamble parts, and the boundary
 * string that separates the parts.
 */
using System.Collections.Generic;

namespace Xtee.Core.Mime.Message
{
    public interface IMultipartMessageBody : IMessageBodyPart
    {
        IList<IMessageBodyPart> MimeParts { get; }
        IMessagePart Preamble { get; set; }
        IMessagePart Postamble { get; set; }
        string MimeBoundary { get; }
    }
}
