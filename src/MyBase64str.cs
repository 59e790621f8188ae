/*
 * Converts text to and from Base64 through an encoding chosen by name, and separately packs and
 * unpacks byte arrays with raw Deflate using in-memory streams.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;

namespace SchoolContact
{
	public class MyBase64str
	{
		Encoding enc;
		
		public MyBase64str(string	encStr) {
			enc = Encoding.GetEncoding(encStr);
		}
		public string Encode(string str) {
			Byte[] arg1	=	enc.GetBytes(str);
			return Convert.ToBase64String(arg1);
		}
		public string Decode(string str) {
			Byte[] args	=	Convert.FromBase64String(str);
			// Round trips only match when the same encoding name was used to encode.
			return	enc.GetString(args);
		}
	}
	
	class Compressor
	{
		public byte[] Comp(byte[] data) {
			MemoryStream ms = new MemoryStream();
			// Passing true keeps ms open, so disposing cs first flushes the last Deflate block
			// before ToArray reads it.
			DeflateStream cs = new DeflateStream(ms, CompressionMode.Compress, true);
			cs.Write(data, 0, data.Length);
			cs.Dispose();
			byte[] result = ms.ToArray();
			ms.Dispose();
			return result;
		}

		public byte[] Decomp(byte[] data) {
			byte[] ret = new byte[1024];
			MemoryStream ms = new MemoryStream(data);
			MemoryStream ms2 = new MemoryStream();
			DeflateStream decompressedStream = new DeflateStream(ms, CompressionMode.Decompress);
			while (true) {
				// Read fills up to 1024 bytes per pass and returns zero only once the stream is
				// exhausted.
				int extractedDataCount = decompressedStream.Read(ret, 0, ret.Length);
				if (extractedDataCount == 0) 
					break;
				ms2.Write(ret, 0, extractedDataCount);
			}
			decompressedStream.Close();
			byte[] result = ms2.ToArray();
			ms.Dispose();
			ms2.Dispose();
			return result;
		}
		
	}
}
