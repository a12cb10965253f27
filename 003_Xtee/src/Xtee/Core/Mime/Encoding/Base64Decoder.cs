using System;

namespace Xtee.Core.Mime.Encoding
{
	/// <summary>
	/// Base64 (RFC 2045): characters outside the alphabet, such as line breaks, are skipped; each
	/// complete group of four is written at once, so a group may span Decode calls.
	/// </summary>
	public class Base64Decoder : Decoder
	{
		private readonly char[] quartet = new char[4];
		private int count;

		public override void Decode(byte[] chars, int startPos, int len)
		{
			for (var i = startPos; i < startPos + len; i++)
			{
				var c = (char) chars[i];
				if (!(char.IsLetterOrDigit(c) && c < 128 || c == '+' || c == '/' || c == '='))
					continue;
				quartet[count++] = c;
				if (count < 4)
					continue;
				count = 0;
				var bytes = Convert.FromBase64CharArray(quartet, 0, 4);
				outputStream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
