/*
 * Holds per-download state: an execution index, three filenames, the current epoch, computor index
 * and tick, and a flag with a UTC timestamp for fetching a new URL.
 */
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.Training;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Concurrent;

public sealed partial class DownloadStatus
{
    private int _currentExecutionIndex = 0;
    private string _executionFilename;
    private string _trainerFilename;
    private string _dataFilename;
    private uint _currentEpoch;
    private uint _currentComputorIndex;
    private uint _currentTick;
    private bool _isGettingNewUrl = false;
    private DateTime _isGettingNewUrlTimestamp = DateTime.UtcNow;
}
