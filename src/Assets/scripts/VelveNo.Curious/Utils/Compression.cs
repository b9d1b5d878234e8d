/*
 * Packs a string as GZip over its UTF-8 bytes and unpacks it again. Compress reports the byte
 * count before packing, and Decompress needs that count to size its buffer.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace VelveNo.Curious.Utils
{
    /// <summary>
    /// GZip of a string's UTF-8 bytes (the report JSON kept in a history file).
    /// </summary>
    public class Compression
    {
        public byte[] Compress(string text, out int uncompressedLength)
        {
            byte[] raw = Encoding.UTF8.GetBytes(text);
            uncompressedLength = raw.Length;
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    // Disposing the GZipStream before ToArray writes its final block and footer
                    // into ms.
                    gz.Write(raw, 0, raw.Length);
                }
                return ms.ToArray();
            }
        }

        public string Decompress(byte[] compressed, int uncompressedLength)
        {
            byte[] raw = new byte[uncompressedLength];
            using (GZipStream gz = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
            {
                int read = 0;
                while (read < uncompressedLength)
                {
                    // Read can return fewer bytes than asked, so the loop repeats until the count
                    // is filled. If the stream ends early, the rest of the buffer stays zero
                    // bytes.
                    int n = gz.Read(raw, read, uncompressedLength - read);
                    if (n == 0) break;
                    read += n;
                }
            }
            return Encoding.UTF8.GetString(raw);
        }
    }
}
