/*
 * Per-epoch counts of clients and workers and their hashrates, split by worker kind and by Linux
 * or Windows. Only the per-OS values are settable. Each combined count and total is a getter that
 * adds its parts at read time, so totals never drift from them. CPU totals cover Generic, Avx2,
 * Avx512, Skylake and Arm64, and GPU totals cover Cuda and Amd, so together they count each of the
 * seven kinds once.
 */
using System.Collections.Generic;

namespace li.zalronex.lib.model.Stats;

public class ClientStatModel
{
    public int Epoch { get; set; }
    public long ActiveClients { get; set; }
    public long PpsClients { get; set; }
    public long LinuxClients { get; set; }
    public long WindowsClients { get; set; }
    /// <summary>
    /// Each combined worker count adds Linux and Windows; for example, 3 Linux and 2 Windows gives
    /// 5.
    /// </summary>
    public long GenericWorkers => GenericWorkersLinux + GenericWorkersWindows;
    public long GenericWorkersLinux { get; set; }
    public long GenericWorkersWindows { get; set; }
    public long Avx2Workers => Avx2WorkersLinux + Avx2WorkersWindows;
    public long Avx2WorkersLinux { get; set; }
    public long Avx2WorkersWindows { get; set; }
    public long Avx512Workers => Avx512WorkersLinux + Avx512WorkersWindows;
    public long Avx512WorkersLinux { get; set; }
    public long Avx512WorkersWindows { get; set; }
    public long SkylakeWorkers => SkylakeWorkersLinux + SkylakeWorkersWindows;
    public long SkylakeWorkersWindows { get; set; }
    public long SkylakeWorkersLinux { get; set; }
    public long Arm64Workers => Arm64WorkersLinux + Arm64WorkersWindows;
    public long Arm64WorkersLinux { get; set; }
    public long Arm64WorkersWindows { get; set; }
    public long CudaWorkers => CudaWorkersLinux + CudaWorkersWindows;
    public long CudaWorkersLinux { get; set; }
    public long CudaWorkersWindows { get; set; }
    /// <summary>
    /// Spelled Winodws, and AmdWorkers reads this exact name, so renaming it means changing both.
    /// </summary>
    public long AmdWorkersWinodws { get; set; }
    public long AmdWorkersLinux { get; set; }
    public long AmdWorkers => AmdWorkersLinux + AmdWorkersWinodws;
    /// <summary>
    /// Starts empty, so entries can be added without a null check.
    /// </summary>
    public Dictionary<string, int> ClientVersions { get; set; } = new Dictionary<string, int>();

    public double HashrateGenericLinux { get; set; }
    public double HashrateGenericWindows { get; set; }

    public double HashrateAmdLinux { get; set; }
    public double HashrateAmdWindows { get; set; }

    public double HashrateAvx2Linux { get; set; }
    public double HashrateAvx2Windows { get; set; }

    public double HashrateAvx512Linux { get; set; }
    public double HashrateAvx512Windows { get; set; }

    public double HashrateSkylakeLinux { get; set; }
    public double HashrateSkylakeWindows { get; set; }

    public double HashrateArm64Linux { get; set; }
    public double HashrateArm64Windows { get; set; }

    public double HashrateCudaLinux { get; set; }
    public double HashrateCudaWindows { get; set; }

    /// <summary>
    /// For example, 10.5 Linux plus 4.5 Windows gives 15.
    /// </summary>
    public double TotalHashrateCpu => TotalHashrateCpuLinux + TotalHashrateCpuWindows;

    public double TotalHashrateGpu => TotalHashrateGpuLinux + TotalHashrateGpuWindows;

    /// <summary>
    /// Only Cuda and Amd count here; for example, Cuda 4 plus Amd 6 gives 10.
    /// </summary>
    public double TotalHashrateGpuWindows => HashrateCudaWindows + HashrateAmdWindows;
    public double TotalHashrateGpuLinux => HashrateAmdLinux + HashrateCudaLinux;
    /// <summary>
    /// Cuda and Amd are left out here and counted only in the GPU totals.
    /// </summary>
    public double TotalHashrateCpuWindows => HashrateGenericWindows + HashrateAvx2Windows + HashrateAvx512Windows + HashrateSkylakeWindows + HashrateArm64Windows;
    public double TotalHashrateCpuLinux => HashrateGenericLinux + HashrateAvx2Linux + HashrateAvx512Linux + HashrateSkylakeLinux + HashrateArm64Linux;
}
