/*
 * GZip-compresses and decompresses streams and byte arrays. The stream-to-stream methods copy
 * through a 2048-byte buffer, and the other overloads wrap their input and output in MemoryStreams
 * and call them. Both directions rewind the input to position 0, so input streams must be
 * seekable.
 */
using System.IO.Compression;
using System.IO;

namespace DorsaTro.Common.Utils
{
    public static class Compression
    {
        public static void Compress(System.IO.Stream inStream, System.IO.Stream outStream)
        {
            inStream.Position = 0;
            // leaveOpen is false, so closing the GZipStream also closes outStream, and the final
            // compressed data is written only at that close.
            GZipStream gzipStream = new GZipStream(outStream, CompressionMode.Compress, false);
            byte[] buff = new byte[2048];

            int read = inStream.Read(buff, 0, 2048);
            while (read > 0)
            {
                gzipStream.Write(buff, 0, read);
                read = inStream.Read(buff, 0, 2048);
            }
            gzipStream.Close();
        }

        public static byte[] Compress(System.IO.Stream inStream)
        {
            MemoryStream ms = new MemoryStream();
            Compress(inStream, ms);
            // ToArray still works on a closed MemoryStream, which is why ms can be read after
            // Compress has closed it.
            byte[] compressedBytes = ms.ToArray();
            ms.Dispose();
            return compressedBytes;
        }

        public static byte[] Compress(byte[] input)
        {
            MemoryStream ms = new MemoryStream(input);
            byte[] ret = Compress(ms);
            ms.Dispose();
            return ret;
        }

        public static void UnCompress(System.IO.Stream inStream, System.IO.Stream outStream)
        {
            inStream.Position = 0;
            // Disposing this GZipStream closes inStream, while outStream stays open.
            GZipStream gzipStream = new GZipStream(inStream, CompressionMode.Decompress, false);
            byte[] buff = new byte[2048];

            int read = gzipStream.Read(buff, 0, 2048);
            while (read > 0)
            {
                outStream.Write(buff, 0, read);
                read = gzipStream.Read(buff, 0, 2048);
            }
            gzipStream.Dispose();
        }

        public static byte[] UnCompress(System.IO.Stream inStream)
        {
            MemoryStream outStream = new MemoryStream();
            UnCompress(inStream, outStream);
            byte[] bytes = outStream.ToArray();
            outStream.Dispose();
            return bytes;
        }

        public static byte[] UnCompress(byte[] input)
        {
            MemoryStream ms = new MemoryStream(input);
            byte[] ret = UnCompress(ms);
            ms.Dispose();
            return ret;
        }
    }
}
