using li.zalronex.common.Training;

/// <summary>Client settings, bound from the "CacheOptions" section of appsettings.json.</summary>
public sealed class CacheOptions
{
    public string PoolAddress { get; set; }
    public string AccessToken { get; set; }
    public string Alias { get; set; }
    public bool Pps { get; set; }
    public string ZalronexAddress { get; set; }
    public string UserAgent { get; set; } = "part";
    public int WorkerUpdateRequestInterval { get; set; } = 60;
    public bool PublishLocalApiFile { get; set; }
    public ClientTrainerSettings Trainer { get; set; } = new();
}

public sealed class ClientTrainerSettings : TrainerSettings
{
    public bool CustomRunner { get; set; }
}
