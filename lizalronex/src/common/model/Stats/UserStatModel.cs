using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces;

namespace li.zalronex.common.model.Stats;

public class UserStatModel : IUserStatProvider
{
    public int Epoch { get; set; }
    public Guid? UserId { get; set; }
    public int ActiveConnections { get; set; }
    public int TotalShares { get; set; }
    public int PpsShares { get; set; }
    public int InvalidShares { get; set; }
    public int TotalSolutions { get; set; }
    public int XmrShares { get; set; }
    public int InvalidXmrShares { get; set; }

    List<IWorkerStat> IUserStatProvider.Workers { get => Workers.Select<WorkerStatModel, IWorkerStat>(s => s).ToList(); set => Workers = value.Select(s => (WorkerStatModel)s).ToList(); }
    public List<WorkerStatModel> Workers { get; set; } = new();
}

public class WorkerStatModel : IWorkerStat
{
    public DateTime Created { get; set; } = DateTime.UtcNow;
    public DateTime? Updated { get; set; }
    public bool IsLiveConnection { get; set; }

    public WorkerStatModel()
    {

    }
    public WorkerStatModel(IWorkerStatProvider sess, bool isLive)
    {
        Alias = sess.Alias;
        Hashrate = sess.Hashrate;
        Os = sess.Os;
        Type = sess.TrainerType.ToString();
        TrainerType = sess.TrainerType;
        Version = sess.Version;
        Pps = sess.Pps;
        Shares = sess.Shares;
        SharesSubmitted = sess.SharesSubmitted;
        SharesInvalid = sess.SharesInvalid;
        Solutions = sess.Solutions;
        SolutionsSubmitted = sess.SolutionsSubmitted;
        SolutionsInvalid = sess.SolutionsInvalid;
        TrainerVersions = sess.TrainerVersions;
        DeviceId = sess.DeviceId;
        UserId = sess.UserId;
        TrainerVersion = sess.TrainerVersion;
        IsLiveConnection = isLive;
        SubUserId = sess.SubUserId;
        Hashrates = sess.Hashrates;
        OutdatedSolutionShares = sess.OutdatedSolutionShares;
    }

    public Guid? UserId { get; set; }
    public string DeviceId { get; set; }
    public string SubUserId { get; set; }
    public string Alias { get; set; }
    public uint Hashrate { get; set; }
    public string Os { get; set; }
    public string Type { get; set; }
    public TrainerType TrainerType { get; set; }
    public string Version { get; set; }
    public bool Pps { get; set; }
    public uint Shares { get; set; }
    public uint SharesSubmitted { get; set; }
    public uint SharesInvalid { get; set; }
    public uint Solutions { get; set; }
    public uint SolutionsSubmitted { get; set; }
    public uint SolutionsInvalid { get; set; }
    public Dictionary<TrainerType, string> TrainerVersions { get; set; }
    public Dictionary<TrainerType, double> Hashrates { get; set; }
    public string TrainerVersion { get; set; }
    public uint OutdatedSolutionShares { get; set; }
    public uint XmrShares { get; set; }
    public string CpuModel { get; set; }
    public string GpuModel { get; set; }

    public void CopyFrom(WorkerStatModel existingWorker)
    {
        UserId = existingWorker.UserId;
        DeviceId = existingWorker.DeviceId;
        Alias = existingWorker.Alias;
        Hashrate = existingWorker.Hashrate;
        Os = existingWorker.Os;
        Type = existingWorker.Type;
        TrainerType = existingWorker.TrainerType;
        IsLiveConnection = existingWorker.IsLiveConnection;
        Version = existingWorker.Version;
        Pps = existingWorker.Pps;
        SharesSubmitted = existingWorker.SharesSubmitted;
        Shares = existingWorker.Shares;
        SharesInvalid = existingWorker.SharesInvalid;
        Solutions = existingWorker.Solutions;
        SolutionsSubmitted = existingWorker.SolutionsSubmitted;
        SolutionsInvalid = existingWorker.SolutionsInvalid;
        TrainerVersions = existingWorker.TrainerVersions;
        TrainerVersion = existingWorker.TrainerVersion;
        Updated = DateTime.UtcNow;
        Hashrates = existingWorker.Hashrates;
        OutdatedSolutionShares = existingWorker.OutdatedSolutionShares;
    }
}
