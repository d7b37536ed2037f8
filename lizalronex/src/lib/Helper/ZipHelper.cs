using System.IO.Compression;
using System.Text;

namespace li.zalronex.lib.Helper;

/// <summary>
/// Gzip packing of the JSON text that compressed message properties carry.
/// </summary>
public static class ZipHelper
{
    public static byte[] CompressToGzip(string text)
    {
        using var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            gzip.Write(bytes, 0, bytes.Length);
        }
        return output.ToArray();
    }

    public static string DecompressGzipToString(byte[] data)
    {
        using var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
        using var reader = new StreamReader(gzip, Encoding.UTF8);
        return reader.ReadToEnd();
    }
}
