using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

/// <summary>
/// The Trainer Types available
/// </summary>
public enum TrainerType
{
    // CPU Types

    /// <summary>
    /// generic CPU cores + linear/nocache optimizations
    /// </summary>
    GENERIC = 0,

    /// <summary>
    /// CPU cores + AVX2
    /// </summary>
    AVX2,

    /// <summary>
    /// CPU cores + AVX512
    /// </summary>
    AVX512,

    // GPU Types

    /// <summary>
    /// GPU NVIDIA with AVX2
    /// </summary>
    CUDA,

    /// <summary>
    /// GPU AMD OpenCL with AVX2
    /// </summary>
    AMD,

    /// <summary>
    /// CPU Cores and legacy AMD OpenCL with avx512 and skylake linear/nocache optimizations
    /// </summary>
    FARMCONNECT,

    // Hybrid GPU Types
    /// <summary>
    /// GPU using the libCPU + libCUDA driver for GPU cores and CPU help
    /// </summary>
    SKYLAKE,

    /// <summary>
    /// same as SKYLAKE
    /// </summary>
    ARM64 = 10,

    /// <summary>
    /// GPU using the libCPU + libCUDA driver for GPU cores and AVX2 CPU help
    /// </summary>
    CUDAHYBRIDAVX2 = 7,

    /// <summary>
    /// GPU using the libCPU + libCUDA driver for GPU cores and AVX512 CPU help
    /// </summary>
    CUDAHYBRIDAVX512,

    /// <summary>
    /// GPU using the libCPU + libCUDA driver for GPU cores ans SKYLAKE CPU help
    /// </summary>
    CUDAHYBRIDSKYLAKE,

    XMR = 80,

    Stratum = 90,

    // Test Trainer

    /// <summary>
    /// Zalronex On Chain Miner for Smart Contracts
    /// </summary>
    GATEWAY = 100,

    CUDAREMOTE = 101,

    // Not detected Miner
    UNKNOWN = 99
}
