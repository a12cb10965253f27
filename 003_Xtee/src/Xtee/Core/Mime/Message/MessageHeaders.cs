using System.Collections.Specialized;

namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// MIME headers of a message or a part; ToByteArray gives them as "Name: value" lines closed by
    /// the empty line that separates headers from the body.
    /// </summary>
    public class MessageHeaders : NameValueCollection
    {
        public MessageHeaders() : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        public byte[] ToByteArray()
        {
            var text = new System.Text.StringBuilder();
            foreach (string key in AllKeys)
            {
                text.Append(key).Append(": ").Append(this[key]).Append("\r\n");
            }
            text.Append("\r\n");
            return System.Text.Encoding.ASCII.GetBytes(text.ToString());
        }

        public void WriteTo(System.IO.Stream output)
        {
            var bytes = ToByteArray();
            output.Write(bytes, 0, bytes.Length);
        }
    }
}
