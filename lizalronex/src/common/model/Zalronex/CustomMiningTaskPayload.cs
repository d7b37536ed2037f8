using System.Runtime.InteropServices;

namespace li.zalronex.common.model.Zalronex;

/// <summary>
/// Custom mining task header sent to a range of computors.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi), Serializable]
public struct CustomMiningTaskPayloadV2
{
    /// <summary>
    /// Task index; its value is the Unix time (seconds) when the task was created.
    /// </summary>
    public ulong taskIndex;

    public ushort firstComputorIndex;

    public ushort lastComputorIndex;
}

/// <summary>
/// Custom mining task header without computor range.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi), Serializable]
public struct CustomMiningTaskPayloadV3
{
    public ulong taskIndex;
}
