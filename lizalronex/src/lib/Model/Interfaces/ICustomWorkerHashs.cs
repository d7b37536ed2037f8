/*
 * Contract for an object holding a compressed hash list as raw bytes.
 */
namespace li.zalronex.lib.model.Interfaces;

public interface ICustomWorkerHashs
{
    byte[] CompressedHashList { get; set; }
}
