using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ITrainerSettings
{
    /// <summary>
    /// windows or linux
    /// </summary>
    string Os { get; set; }

    /// <summary>
    /// CPU trainer
    /// </summary>
    bool Cpu { get; set; }

    /// <summary>
    /// GPU trainer
    /// </summary>
    bool Gpu { get; set; }

    /// <summary>
    /// CPU trainer version (v1.7.x , v1.8.x, with avx512)
    /// </summary>
    string? CpuVersion { get; set; }

    /// <summary>
    /// CPU trainer use with processor thread count
    /// </summary>
    int CpuThreads { get; set; }

    /// <summary>
    /// CPU trainer use with specific cpu (multiple split by ,)
    /// </summary>
    string? CpuAffinity { get; set; }

    /// <summary>
    /// GPU trainer version
    /// </summary>
    string? GpuVersion { get; set; }

    /// <summary>
    /// GPU trainer use only gpus with ids (multiple split by ,)
    /// </summary>
    string? GpuCards { get; set; }

    /// <summary>
    /// see TrainerRequest
    /// </summary>
    string? CpuVariant { get; set; }

    /// <summary>
    /// see TrainerRequest
    /// </summary>
    string? GpuVariant { get; set; }

}
