using System.IO;

namespace Xtee.Core.Mime.Encoding
{
	/// <summary>
	/// Quoted-printable (RFC 2045): printable ASCII but '=' stays as it is, every other byte (line
	/// breaks too, so any content comes back byte for byte) becomes =XX; lines end in a soft break
	/// "=" CRLF before 76 characters. The current line waits for the next one or for Flush, which
	/// encodes a space or tab that would end it.
	/// </summary>
	public class QuotedPrintableEncoder : Encoder
	{
		private const int LineLength = 76;
		private const string Hex = "0123456789ABCDEF";
		private readonly MemoryStream line = new MemoryStream();

		public override void Encode(byte[] buffer, int index, int length)
		{
			for (var i = index; i < index + length; i++)
			{
				var b = buffer[i];
				if (b >= 33 && b <= 126 && b != '=' || b == ' ' || b == '\t')
					Append(b);
				else
					AppendEncoded(b);
			}
		}

		public override void Flush()
		{
			if (line.Length > 0)
			{
				var last = line.GetBuffer()[line.Length - 1];
				if (last == ' ' || last == '\t')
				{
					line.SetLength(line.Length - 1);
					AppendEncoded(last);
				}
				outputStream.Write(line.GetBuffer(), 0, (int) line.Length);
				line.SetLength(0);
			}
			outputStream.Flush();
		}

		private void AppendEncoded(byte b)
		{
			Append((byte) '=', (byte) Hex[b >> 4], (byte) Hex[b & 15]);
		}

		private void Append(params byte[] token)
		{
			// One place is kept for the soft break's "=".
			if (line.Length + token.Length > LineLength - 1)
			{
				line.Write(new[] {(byte) '=', (byte) '\r', (byte) '\n'}, 0, 3);
				outputStream.Write(line.GetBuffer(), 0, (int) line.Length);
				line.SetLength(0);
			}
			line.Write(token, 0, token.Length);
		}
	}
}
