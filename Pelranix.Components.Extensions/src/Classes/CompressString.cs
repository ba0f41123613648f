/*
 * Compresses and decompresses data with GZip, for UTF-8 text, raw bytes and Base64 strings. The
 * Base64 methods wrap the byte methods, so ZipAsBase64String output round-trips through
 * UnzipBase64String. Each method reads its input from one memory stream and passes it through a
 * GZipStream into a second memory stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pelranix.Components.Extensions.Classes
{
    public class CompressString
    {
        public static string ZipAsBase64String(string str)
        {
            return Convert.ToBase64String(ZipAsByteArray(str));
        }
        public static byte[] ZipAsByteArray(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);

            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    // The GZipStream is disposed before ToArray because disposing flushes the last
                    // compressed block and the GZip footer; reading mso inside the inner using
                    // would give truncated data.
                    msi.CopyTo(gs);
                }
                return mso.ToArray();
            }
        }
        public static byte[] ZipAsByteArray(byte[] source)
        {
            using (var msi = new MemoryStream(source))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    msi.CopyTo(gs);
                }
                return mso.ToArray();
            }
        }
        public static string UnzipBase64String(string base64String)
        {
            return UnzipByteArray(Convert.FromBase64String(base64String));
        }
        public static string UnzipByteArray(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                // Input that is not GZip data makes the copy below throw InvalidDataException.
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    gs.CopyTo(mso);
                }
                // The decompressed bytes are decoded as UTF-8, so bytes that were not UTF-8 text
                // come back garbled here; UnzipAsByteArray returns them unchanged.
                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }
        public static byte[] UnzipAsByteArray(byte[] source)
        {
            using (var msi = new MemoryStream(source))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    gs.CopyTo(mso);
                }
                return mso.ToArray();
            }
        }
    }
}
