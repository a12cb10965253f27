/*
 * Abstract encoder with a settable output stream; subclasses implement Encode over a byte range,
 * and Flush.
 */
using System.IO;

namespace Xtee.Core.Mime.Encoding
{
	public abstract class Encoder
	{
		protected Stream outputStream;
		public Stream OutputStream
		{
			get { return outputStream; }
			set { outputStream = value; }
		}

		public abstract void Encode(byte[] buffer, int index, int length);
		public abstract void Flush();
	}
}
