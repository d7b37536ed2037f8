using li.zalronex.lib.model.Interfaces.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class ProxyStatsRequest : BaseMessage
    {
        public ProxyStatsRequest() : base(MessageType.ProxyStatsRequest)
        {
        }
        
        /// <summary>
        /// Optional epoch. If null, server uses current epoch from network/proxy session.
        /// </summary>
        public int? Epoch { get; set; }
    }
    [Obfuscation(Feature = "properties renaming")]
    public class SubUserStat
    {
        public string SubUserId { get; set; }
        public int Shares { get; set; }
        public int InvalidShares { get; set; }
        public int Solutions { get; set; }
        public int XmrShares { get; set; }
        public int InvalidXmrShares { get; set; }
    }

    [Obfuscation(Feature = "properties renaming")]
    public class ProxyStatsResponse : BaseMessage
    {
        public ProxyStatsResponse() : base(MessageType.ProxyStatsResponse)
        {
        }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        public int Epoch { get; set; }
        public int Shares { get; set; }
        public int InvalidShares { get; set; }
        public int Solutions { get; set; }
        public int XmrShares { get; set; }
        public int InvalidXmrShares { get; set; }
        public List<SubUserStat> SubUsers { get; set; }
        /// <summary>
        /// gzip compressed SubUsers as JSON.
        /// </summary>
        public byte[] CompressedSubUsers
        {
            get
            {
                return li.zalronex.lib.Helper.ZipHelper.CompressToGzip(System.Text.Json.JsonSerializer.Serialize(SubUsers));
            }
            set
            {
                SubUsers = System.Text.Json.JsonSerializer.Deserialize<List<SubUserStat>>(li.zalronex.lib.Helper.ZipHelper.DecompressGzipToString(value));
            }
        }
    }
    public class ProxyStatsResponseV2 : BaseMessage
    {
        public ProxyStatsResponseV2() : base(MessageType.ProxyStatsResponse,messageVersion: 1)
        {
        }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        public int Epoch { get; set; }
        public int Shares { get; set; }
        public int InvalidShares { get; set; }
        public int Solutions { get; set; }
        public int XmrShares { get; set; }
        public int InvalidXmrShares { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public List<SubUserStat> SubUsers { get; set; }
        /// <summary>
        /// gzip compressed SubUsers as JSON.
        /// </summary>
        public byte[] CompressedSubUsers
        {
            get
            {
                return li.zalronex.lib.Helper.ZipHelper.CompressToGzip(System.Text.Json.JsonSerializer.Serialize(SubUsers));
            }
            set
            {
                SubUsers = System.Text.Json.JsonSerializer.Deserialize<List<SubUserStat>>(li.zalronex.lib.Helper.ZipHelper.DecompressGzipToString(value));
            }
        }
    }
}
