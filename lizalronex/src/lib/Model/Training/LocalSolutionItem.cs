using System.Reflection;
using li.zalronex.common;

namespace li.zalronex.lib.model.Training;

[Obfuscation(Feature = "properties renaming")]
public class LocalSolutionItem
{
    public DateTime Created { get; set; } = DateTime.UtcNow;

    public LocalSolutionItem()
    {

    }

    public LocalSolutionItem(byte[] hash, int epoch)
    {
        SolutionHash = hash;
        V = 1;
        Epoch = epoch;
    }

    public int V { get; set; }

    private bool? _pps;
    public bool Pps {
        get
        {
            if (!_pps.HasValue)
            {
                var ascii = System.Text.Encoding.ASCII.GetBytes("+");
                return GetNonce().Skip(3).Take(1).ToArray()[0] == ascii[0];
            }
            return _pps.Value;
        }
        set
        {
            _pps = value;
        }
    }
    public int Epoch { get; set; }
    public ulong? ParentId { get; set; }
    public byte[] AnchorTickDigest { get; set; }
    public int? Score { get; set; }


    public byte[] SolutionHash { get; set; }

    public bool Submitted { get; set; }
    public bool Invalid { get; set; }


    public byte[] GetNonce()
    {
        if (SolutionHash.Length != AntColonyConst.LegacySolutionSize)
        {
            throw new Exception("Invalid Hash Length");
        }
        if (V == 0)
        {
            return SolutionHash.Skip(32).Take(32).ToArray();
        }
        return SolutionHash.Skip(0).Take(32).ToArray();
    }

    public byte[] GetPublicKey()
    {
        if (SolutionHash.Length != AntColonyConst.LegacySolutionSize)
        {
            throw new Exception("Invalid Hash Length");
        }
        if (V == 0)
        {
            return SolutionHash.Take(32).ToArray();
        }
        return SolutionHash.Skip(32).Take(32).ToArray();
    }

    public byte[] GetRandomSeed()
    {
        if (SolutionHash.Length != AntColonyConst.LegacySolutionSize)
        {
            throw new Exception("Invalid Hash Length");
        }
        if (SolutionHash.Length == 64)
        {
            return [];
        }
        return SolutionHash.Skip(AntColonyConst.MiningSeedOffset).Take(32).ToArray();
    }
}
