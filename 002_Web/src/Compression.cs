/*
 * Stores a byte array as a four-byte Int32 length prefix followed by its BZip2-compressed data,
 * and reverses that layout. The compressor writes the prefix and the compressed stream into one
 * MemoryStream. The extractor reads the prefix first, uses it to size the output buffer, and then
 * decompresses the remaining bytes.
 */
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

public static class Compression
{
    public static byte[] BZip2Zip(byte[] inBytes)
    {
        byte[] outBytes = null;

        using (MemoryStream msWrite = new MemoryStream())
        {
            using(BinaryWriter bw = new BinaryWriter(msWrite))
            {
                bw.Write(inBytes.Length);

                using (var bzo = new BZip2OutputStream(msWrite))
                {
                    bzo.Write(inBytes, 0, inBytes.Length);
                }
            }

            // ToArray still works after the writer and BZip2 stream have closed msWrite, so the
            // snapshot includes the length prefix and all flushed compressed data.
            outBytes = msWrite.ToArray();
        }

        return outBytes;
    }

    public static byte[] BZip2ExtractZip(byte[] inBytes)
    {
        byte[] outBytes = null;

        using (MemoryStream msRead = new MemoryStream(inBytes))
        {
            int length = 0;

            using (BinaryReader br = new BinaryReader(msRead))
            {
                length = br.ReadInt32();

                using (BZip2InputStream bzi = new BZip2InputStream(msRead))
                {
                    byte[] outBuffer = new byte[length];

                    bzi.Read(outBuffer, 0, length);

                    outBytes = outBuffer;
                }
            }
        }

        return outBytes;
    }
}
