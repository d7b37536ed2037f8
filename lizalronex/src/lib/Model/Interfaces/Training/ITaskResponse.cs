/*
 * Declares the members of a task response, covering epoch, keys, identity, seed, and thread,
 * duration and algorithm settings, plus a static helper that picks a random keep duration.
 * TrainerFlag gathers string constants naming platform and hardware traits.
 */
using System;

namespace li.zalronex.lib.model.Interfaces.Training
{
    public interface ITaskResponse
    {
        /// <summary>
        /// Static and writable, so changing it shifts the range of every later GetMaxKeepDuration
        /// call.
        /// </summary>
        public static int MiningKeepSeedDuration = 10;
        int Epoch { get; set; }
        byte[] PublicKey { get; set; }
        string Identity { get; set; }
        byte[] MinerHash { get; set; }
        int? AmountOfThreads { get; set; }
        int MaxKeepDuration { get; set; }
        string RandomMiningSeed { get; set; }
        //as of now, only used "1" for TRAINV3/V4
        int? UseAlgorithm { get; set; }

        public static int GetMaxKeepDuration()
        {
            // The upper bound is exclusive: with 10, 10*1.5 gives 15, so results run 10 to 14.
            // Convert.ToInt32 rounds halves to even, so 11 gives 16.5, rounded to 16.
            return new Random().Next(MiningKeepSeedDuration, Convert.ToInt32(MiningKeepSeedDuration * 1.5));
        }
    }

    public static class TrainerFlag
    {
        public static string WINDOWS = "WINDOWS";
        public static string LINUX = "LINUX";
        public static string OSX = "OSX";
        public static string WINE = "WINE";
        public static string COMM = "COMM";
        public static string SERVICE = "SERVICE";
        public static string AVX512 = "AVX512";
        public static string ARM = "ARM";
        public static string ISGPU = "ISGPU";
        public static string AMDGPU = "AMDGPU";
        public static string ISIDLERUNNER = "ISIDLERUNNER";
        public static string PPS = "PPS";
        public static string SELFMANAGED = "SELFMANAGED";
        public static string LOCALAPI = "LOCALAPI";
        public static string CUDA = "CUDA";
        public static string CPU = "CPU";
        public static string CPUCACHE = "CPUCACHE";
        public static string RAM = "RAM";
    }
}
