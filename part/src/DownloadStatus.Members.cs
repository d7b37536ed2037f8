public sealed partial class DownloadStatus
{
    public int CurrentExecutionIndex { get => _currentExecutionIndex; set => _currentExecutionIndex = value; }
    public string ExecutionFilename { get => _executionFilename; set => _executionFilename = value; }
    public string TrainerFilename { get => _trainerFilename; set => _trainerFilename = value; }
    public string DataFilename { get => _dataFilename; set => _dataFilename = value; }
    public uint CurrentEpoch { get => _currentEpoch; set => _currentEpoch = value; }
    public uint CurrentComputorIndex { get => _currentComputorIndex; set => _currentComputorIndex = value; }
    public uint CurrentTick { get => _currentTick; set => _currentTick = value; }
    public bool IsGettingNewUrl { get => _isGettingNewUrl; set => _isGettingNewUrl = value; }
    public DateTime IsGettingNewUrlTimestamp { get => _isGettingNewUrlTimestamp; set => _isGettingNewUrlTimestamp = value; }
}
