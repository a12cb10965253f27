/*
 * Abstract decoder with a settable output stream, used by subclasses whose Decode handles a byte
 * range.
 */
using System.IO;

namespace Xtee.Core.Mime.Encoding
{
	public abstract class Decoder
	{
		protected Stream outputStream;

		public Stream OutputStream
		{
			get { return outputStream; }
			set { outputStream = value; }
		}

		public abstract void Decode(byte[] chars, int startPos, int len);
	}
}
