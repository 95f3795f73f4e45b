using System;
using System.IO;
using System.IO.Compression;

namespace Daldevel.Utils
{
	/// <summary>
	/// Stream helpers: copying, reading to the end and GZip compression.
	/// </summary>
	public static class StreamUtils
	{
		private const int BufferSize = 81920;

		/// <summary>
		/// Copies the rest of the source into the destination.
		/// </summary>
		public static void Copy(Stream source, Stream destination)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}

			source.CopyTo(destination, BufferSize);
		}

		/// <summary>
		/// The bytes of the stream: all of it for a memory stream, else what is left to read.
		/// </summary>
		public static byte[] ToArray(Stream stream)
		{
			if (stream == null)
			{
				return null;
			}

			MemoryStream memoryStream = stream as MemoryStream;
			if (memoryStream != null)
			{
				return memoryStream.ToArray();
			}

			return ReadFully(stream);
		}

		/// <summary>
		/// Reads the stream from its current position to its end.
		/// </summary>
		public static byte[] ReadFully(Stream stream)
		{
			if (stream == null)
			{
				return null;
			}

			using (MemoryStream buffer = new MemoryStream())
			{
				stream.CopyTo(buffer, BufferSize);
				return buffer.ToArray();
			}
		}

		/// <summary>
		/// GZip-compresses the rest of the source; returns a memory stream holding the compressed data, at its start.
		/// </summary>
		public static Stream GetCompressedGZipStream(Stream source)
		{
			if (source == null)
			{
				return null;
			}

			MemoryStream result = new MemoryStream();
			using (GZipStream gzip = new GZipStream(result, CompressionMode.Compress, true))
			{
				source.CopyTo(gzip, BufferSize);
			}

			result.Position = 0;
			return result;
		}

		/// <summary>
		/// Decompresses GZip data read from the source; returns a memory stream holding the plain data, at its start.
		/// </summary>
		public static Stream GetUncompressedGZipStream(Stream source)
		{
			if (source == null)
			{
				return null;
			}

			MemoryStream result = new MemoryStream();
			using (GZipStream gzip = new GZipStream(source, CompressionMode.Decompress, true))
			{
				gzip.CopyTo(result, BufferSize);
			}

			result.Position = 0;
			return result;
		}
	}
}
