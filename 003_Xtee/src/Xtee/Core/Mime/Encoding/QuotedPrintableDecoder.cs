using System;

namespace Xtee.Core.Mime.Encoding
{
	/// <summary>
	/// Quoted-printable (RFC 2045): =XX gives the byte, "=" before a line break (CRLF or LF) is a
	/// soft break and gives nothing; other bytes are copied. An "=" sequence may span Decode calls.
	/// </summary>
	public class QuotedPrintableDecoder : Decoder
	{
		private readonly byte[] pending = new byte[2];
		private int pendingCount = -1;

		public override void Decode(byte[] chars, int startPos, int len)
		{
			for (var i = startPos; i < startPos + len; i++)
			{
				var b = chars[i];
				if (pendingCount < 0)
				{
					if (b == '=')
						pendingCount = 0;
					else
						outputStream.WriteByte(b);
					continue;
				}
				pending[pendingCount++] = b;
				if (pendingCount == 1 && b == '\n' || pendingCount == 2 && pending[0] == '\r' && b == '\n')
				{
					pendingCount = -1;
				}
				else if (pendingCount == 2)
				{
					pendingCount = -1;
					outputStream.WriteByte(Convert.ToByte(((char) pending[0]).ToString() + (char) pending[1], 16));
				}
			}
		}
	}
}
