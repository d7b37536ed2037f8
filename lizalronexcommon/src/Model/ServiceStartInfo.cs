/*
 * Holds startup settings: the current epoch, the network port (21841 unless set), the initial peer
 * IP addresses and an admin public key.
 */
namespace li.zalronex.common.Model
{
    public class ServiceStartInfo
    {
        public EpochInfo Epoch { get; set; }
        public int NetworkPort { get; set; } = 21841;
        public List<string> InitialPeerIpAddresses { get; set; }
        public byte[] AdminPublicKey { get; set; }
    }
}
