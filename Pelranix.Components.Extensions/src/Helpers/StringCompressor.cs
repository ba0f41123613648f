/*
 * Shrinks a string with GZip into base64 text and restores it. CompressString places a 4-byte
 * uncompressed length ahead of the GZip data. DecompressString reads that prefix back to size its
 * buffer, so it only accepts output from CompressString.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;

namespace Pelranix.Components.Extensions.Helpers
{
	public class StringCompressor
	{
		public static string CompressString(string text)
		{
			byte[] buffer = Encoding.UTF8.GetBytes(text);
			var ms = new MemoryStream();
			// leaveOpen keeps ms usable after zip is disposed; disposing flushes the full GZip
			// stream first.
			using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
			{
				zip.Write(buffer, 0, buffer.Length);
			}

			ms.Position = 0;
			var compressed = new byte[ms.Length];
			ms.Read(compressed, 0, compressed.Length);

			var gZipBuffer = new byte[compressed.Length + 4];
			Buffer.BlockCopy(compressed, 0, gZipBuffer, 4, compressed.Length);
			// The prefix is the UTF-8 byte count, not the character count, so "ä" counts as 2.
			Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
			return Convert.ToBase64String(gZipBuffer);
		}

		public static string DecompressString(string compressedText)
		{
			byte[] gZipBuffer = Convert.FromBase64String(compressedText);
			using (var ms = new MemoryStream())
			{
				int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
				ms.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

				var buffer = new byte[dataLength];

				ms.Position = 0;
				using (var zip = new GZipStream(ms, CompressionMode.Decompress))
				{
					var totalRead = 0;
					// Read may return fewer bytes than requested, so the loop continues until the
					// buffer is full or Read returns 0.
					while (totalRead < buffer.Length)
					{
						var read = zip.Read(buffer, totalRead, buffer.Length - totalRead);
						if (read <= 0) { break; }
						totalRead += read;
					}
				}

				return Encoding.UTF8.GetString(buffer);
			}
		}
	}
}
