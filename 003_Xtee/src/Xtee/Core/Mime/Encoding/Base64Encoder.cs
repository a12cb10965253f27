using System;

namespace Xtee.Core.Mime.Encoding
{
	/// <summary>
	/// Base64 (RFC 2045): lines of 76 characters closed by CRLF; up to two bytes wait for the next
	/// Encode or for Flush, which pads them.
	/// </summary>
	public class Base64Encoder : Encoder
	{
		private const int LineLength = 76;
		private readonly byte[] pending = new byte[3];
		private int pendingCount;
		private int linePosition;

		public override void Encode(byte[] buffer, int index, int length)
		{
			for (var i = index; i < index + length; i++)
			{
				pending[pendingCount++] = buffer[i];
				if (pendingCount == 3)
					WritePending();
			}
		}

		public override void Flush()
		{
			if (pendingCount > 0)
				WritePending();
			if (linePosition > 0)
				WriteLineBreak();
			outputStream.Flush();
		}

		private void WritePending()
		{
			var chars = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(pending, 0, pendingCount));
			pendingCount = 0;
			if (linePosition + chars.Length > LineLength)
				WriteLineBreak();
			outputStream.Write(chars, 0, chars.Length);
			linePosition += chars.Length;
		}

		private void WriteLineBreak()
		{
			outputStream.WriteByte((byte) '\r');
			outputStream.WriteByte((byte) '\n');
			linePosition = 0;
		}
	}
}
