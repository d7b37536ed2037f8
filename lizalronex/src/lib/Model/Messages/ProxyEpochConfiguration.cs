/*
 * Wraps an EpochConfiguration in a message that serializes as gzip-compressed JSON. The object
 * itself is JSON-ignored, and CompressedEpochConfiguration converts between the two forms on every
 * get and set.
 */
using System.Reflection;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.Helper;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyEpochConfiguration : BaseMessage
{
    public ProxyEpochConfiguration(EpochConfiguration config) : base(MessageType.ProxyEpochConfiguration)
    {
        EpochConfiguration = config;
    }

    public ProxyEpochConfiguration() : base(MessageType.ProxyEpochConfiguration) { }

    [JsonIgnore]
    public EpochConfiguration EpochConfiguration { get; set; }

    public byte[] CompressedEpochConfiguration
    {
        get
        {
            // Serializes and compresses again on every read. A null configuration becomes JSON
            // null.
            return ZipHelper.CompressToGzip(JsonSerializer.Serialize(this.EpochConfiguration));
        }
        set
        {
            // Setting this rebuilds EpochConfiguration, so deserializing the message restores the
            // wrapped object.
            this.EpochConfiguration = JsonSerializer.Deserialize<EpochConfiguration>(ZipHelper.DecompressGzipToString(value));
        }
    }
}
