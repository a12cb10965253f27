/*
 * Copies bytes from one stream to another, from a chosen start offset and for a limited count or
 * to the end. Bytes are either written straight to the output or fed through an encoder or decoder
 * whose OutputStream is pointed at the destination first. The public overloads fill in defaults
 * (offset 0, count -1 meaning everything, a 32 KB buffer) and all lead into three loops that share
 * ValidateArgs and the same trimming of the last chunk. BasicCopy is separate: it skips seeking
 * and validation.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

using Xtee.Core.Mime.Encoding;

namespace Xtee.Core.IO{
	public class StreamCopy{
		/// <summary>
		/// Default read size of 32768 bytes, used by every overload that takes no buffer size.
		/// </summary>
		public const int BUFFER_SIZE = 32*1024;

		public static int Copy(Stream input, int srcOffset, Stream output, int count){
			return Copy(input, srcOffset, output, count, BUFFER_SIZE);
		}

		public static int Copy(Stream input, Stream output){
			return Copy(input, 0, output, -1, BUFFER_SIZE);
		}

		/// <summary>
		/// The encoder is bound to output before the loop starts, so each Encode call in the
		/// private overload writes into that stream.
		/// </summary>
		public static int Copy(Stream input, int srcOffset, Stream output, int count, Encoder encoder){
			encoder.OutputStream = output;
			return Copy(input, srcOffset, encoder, count, BUFFER_SIZE);
		}

		public static int Copy(Stream input, Stream output, Encoder encoder){
			encoder.OutputStream = output;
			return Copy(input, 0, encoder, -1, BUFFER_SIZE);
		}

		public static int Copy(Stream input, int srcOffset, Stream output, int count, Decoder decoder){
			decoder.OutputStream = output;
			return Copy(input, srcOffset, decoder, count, BUFFER_SIZE);
		}

		public static int Copy(Stream input, Stream output, Decoder decoder){
			decoder.OutputStream = output;
			return Copy(input, 0, decoder, -1, BUFFER_SIZE);
		}

		/// <summary>
		/// Reads from the input's current position until Read returns 0, with no seek, count limit
		/// or argument checks, and returns the sum of the byte counts Read reported.
		/// </summary>
		public static int BasicCopy(Stream input, Stream output){
			byte[] buffer = new byte[BUFFER_SIZE];
			int totalbytes = 0;
			int bytes;
			while((bytes = input.Read(buffer, 0, buffer.Length)) > 0){
				totalbytes+=bytes;
				if(bytes == buffer.Length)
					output.Write(buffer, 0, buffer.Length);
				else
					output.Write(buffer, 0, bytes);
			}
			return totalbytes;
		}

		public static int Copy(Stream input, int srcOffset, Stream output, int count, int buffersize){
			if(output==null)
				throw new ArgumentException("output");
			ValidateArgs(input, count, buffersize);

			// Needs an input that supports seeking; the copy starts at srcOffset from the start of
			// the stream, whatever the position was before.
			input.Seek(srcOffset, SeekOrigin.Begin);

			byte[] buffer = new byte[buffersize];
			// When count is smaller than the buffer, the buffer shrinks to exactly count bytes, so
			// count 100 makes each Read ask for at most 100; count 0 gives an empty buffer, Read
			// returns 0 and nothing is written.
			if(buffersize > count && count != -1)
				buffer = new byte[count];
			
			int totalbytes = 0;
			int bytes;
			while((bytes = input.Read(buffer, 0, buffer.Length)) > 0){
				totalbytes+=bytes;
				// Trims the last chunk so no byte past count is written: with count 40000 and a
				// 32768 buffer, a second full read brings the total to 65536, so bytes drops by
				// 25536 to 7232.
				if( totalbytes > count && count != -1 ){
					bytes -= totalbytes - count;	
				}
				if(bytes == buffer.Length){
					output.Write(buffer, 0, buffer.Length);
				}
				else{
					output.Write(buffer, 0, bytes);
				}
				//Check if copied all data
				if(totalbytes >= count && count != -1)
					break;
			}
			
			return totalbytes;
		}//Copy
		
		
		private static void ValidateArgs(Stream input, int count, int buffersize){
			if(input==null)
				throw new ArgumentNullException("input");
			if(count < -1)
				throw new ArgumentOutOfRangeException("count", count, "count must be -1 (all) or not negative");
			// The length check runs only for seekable streams and compares the whole length with
			// count, without subtracting the offset.
			if(count != -1 && input.CanSeek && input.Length < count)
				throw new ArgumentException("input.Length < count");
			if(buffersize<1)
				throw new ArgumentException("buffer cannot be less than 1: "+buffersize);
		}
		
		private static int Copy(Stream input, int srcOffset, Encoder encoder, int count, int buffersize){
			if(encoder==null)
				throw new ArgumentException("encoder");
			ValidateArgs(input, count, buffersize);

			// Setting Position, like Seek above, needs a seekable input.
			input.Position = srcOffset;

			byte[] buffer = new byte[buffersize];
			if(buffersize > count && count != -1)
				buffer = new byte[count];
			
			int totalbytes = 0;
			int bytes;
			while((bytes = input.Read(buffer, 0, buffer.Length)) > 0){
				totalbytes+=bytes;
				if( totalbytes > count && count != -1 ){
					bytes -= totalbytes - count;	
				}
				if(bytes == buffer.Length){
					encoder.Encode(buffer, 0, buffer.Length);
				}
				else{
					encoder.Encode(buffer, 0, bytes);
				}
				//Check if copied all data
				if(totalbytes >= count && count != -1)
					break;
			}
			// Flush runs once, after the whole range has been passed to Encode.
			encoder.Flush();
			return totalbytes;
		}//Encode

		
		private static int Copy(Stream input, int srcOffset, Decoder decoder, int count, int buffersize){
			if(decoder == null)
				throw new ArgumentException("decoder");
			ValidateArgs(input, count, buffersize);

			input.Position = srcOffset;

			byte[] buffer = new byte[buffersize];
			if(buffersize > count && count != -1)
				buffer = new byte[count];
			
			int totalbytes = 0;
			int bytes;
			while((bytes = input.Read(buffer, 0, buffer.Length)) > 0){
				totalbytes+=bytes;
				if( totalbytes > count && count != -1 ){
					bytes -= totalbytes - count;	
				}
				if(bytes == buffer.Length){
					decoder.Decode(buffer, 0, buffer.Length);
				}
				else{
					decoder.Decode(buffer, 0, bytes);
				}
				//Check if copied all data
				if(totalbytes >= count && count != -1)
					break;
			}

			return totalbytes;
		}
		



	}
}
