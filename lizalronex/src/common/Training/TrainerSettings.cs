using li.zalronex.lib.model.Interfaces.Training;
using System.Runtime.InteropServices;

namespace li.zalronex.common.Training;

public class TrainerSettings : ITrainerSettings
{
    public string Os { get; set; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "windows" : "linux";
    public bool Cpu { get; set; }
    public bool Gpu { get; set; } = false;
    public string CpuVersion { get; set; }
    public int CpuThreads { get; set; } = 0;
    public string CpuAffinity { get; set; }
    public string GpuVersion { get; set; }
    public string GpuCards { get; set; }
    public string CpuVariant { get; set; }
    public string GpuVariant { get; set; }
    public TrainerType CpuTrainerType => CpuVersion == null ? TrainerType.UNKNOWN : Enum.Parse<TrainerType>(CpuVersion);
    public TrainerType GpuTrainerType => GpuVersion == null ? TrainerType.UNKNOWN : Enum.Parse<TrainerType>(GpuVersion);
    public string CpuName { get; set; }
    public string GpuName { get; set; }
    public Dictionary<string, string> DownloadUrlRewrites { get; set; }
}
