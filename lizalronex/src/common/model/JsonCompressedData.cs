/*
 * Carries compressed bytes in one settable property; the empty constructor lets a deserializer
 * build it before setting that property.
 */
namespace li.zalronex.common.model
{
    /// <summary>
    /// required for System.Net.Http.Json
    /// </summary>
    public class JsonCompressedData
    {
        public JsonCompressedData() { }

        public JsonCompressedData(byte[] compressedData)
        {
            CompressedData = compressedData;
        }

        public byte[] CompressedData { get; set; }
    }
}
