using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public sealed partial class DeviceIdProvider
{
    public DeviceIdProvider(ILogger<DeviceIdProvider> logger, IOptions<CacheOptions> options)
    {
        this.logger = logger;
        var trainer = options.Value.Trainer;
        trainerType = trainer.Cpu ? trainer.CpuTrainerType : trainer.GpuTrainerType;
        deviceLabel = options.Value.Alias ?? Environment.MachineName;
    }

    /// <summary>Stable id of this machine and trainer type: a hash of its machine id (or host name) and the type.</summary>
    public string GetDeviceId()
    {
        trainerDeviceIds ??= new();
        deviceId = trainerDeviceIds.GetOrAdd(trainerType, type =>
        {
            var source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            var id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source + type)))[..32].ToLowerInvariant();
            logger.LogDebug("Device id {DeviceId} for {DeviceLabel}", id, deviceLabel);
            return id;
        });
        return deviceId;
    }

    public string GetOperatingSystem() => RuntimeInformation.OSDescription;
}
