/*
 * Compresses a byte array with GZip entirely in memory.
 */
using System.IO;
using System.IO.Compression;

namespace BrataRex.Utils.Zip
{
    public static class ZipWrapper
    {
        /// <summary>
        /// The bytes compressed with GZip.
        /// </summary>
        public static byte[] CompressBytes(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
            // Read after the GZip stream is disposed, which writes its trailer; ToArray still
            // works on the closed MemoryStream.
            return output.ToArray();
        }
    }
}
