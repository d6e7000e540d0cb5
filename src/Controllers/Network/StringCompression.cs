/*
 * Turns text into Base64 of the gzip of its UTF-8 bytes, and reverses that.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Controllers.Network
{
    /// <summary>
    /// GZip of a text's UTF-8 bytes, as Base64.
    /// </summary>
    public static class StringCompression
    {
        public static string Compress(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (var stream = new MemoryStream())
            {
                // Disposing the gzip stream here writes its final block and footer before
                // stream.ToArray, so reading the bytes earlier would give incomplete data.
                using (var gzip = new GZipStream(stream, CompressionLevel.Optimal))
                {
                    gzip.Write(data, 0, data.Length);
                }

                // MemoryStream.ToArray still works after the gzip stream has closed the memory
                // stream.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string Decompress(string compressedText)
        {
            // Input that is not Base64 throws FormatException, and input that is not gzip throws
            // when it is read.
            using (var input = new MemoryStream(Convert.FromBase64String(compressedText)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }
    }
}
