/*
 * Describes an epoch: the active protocol, the allowed protocols, the epoch number and its
 * starting tick, plus a tick cap that defaults to the library constant. Both value constructors go
 * through Init. The string constructor first reads the allowed protocols as a JSON integer array
 * such as "[1,2]" and parses the number with Int32.Parse; both steps throw on malformed text.
 */
using System.Text.Json;

namespace li.zalronex.common.Model
{
    public class EpochInfo
    {
        public EpochInfo()
        {
            
        }
        public EpochInfo(int protocol, string allowedProtocols, string epochNumber, long initialTick)
        {
            Init(protocol, JsonSerializer.Deserialize<List<int>>(allowedProtocols), Int32.Parse(epochNumber), initialTick);
        }

        public EpochInfo(int protocol, List<int> allowedProtocols, int epochNumber, long initialTick)
        {
            Init(protocol, allowedProtocols, epochNumber, initialTick);
        }

        private void Init(int protocol, List<int> allowedProtocols, int epochNumber, long initialTick)
        {
            Protocol = protocol;
            AllowedProtocols = allowedProtocols;
            EpochNumber = epochNumber;
            InitialTick = initialTick;           
        }

        public int Protocol { get; set; }
        public List<int> AllowedProtocols { get; set; }
        public int EpochNumber { get; set; }
        /// <summary>
        /// Read-only alias of EpochNumber.
        /// </summary>
        public int Number => EpochNumber;

        public long InitialTick { get; set; }
        /// <summary>
        /// No constructor sets this, so it keeps the default unless assigned afterwards.
        /// </summary>
        public long MaxTickPerEpoch { get; set; } = ZalronexLibConst.MAX_NUMBER_OF_TICKS_PER_EPOCH;


    }
}
