namespace li.zalronex.lib.model.Interfaces.Training;

/// <summary>
/// Marks the messages that carry custom mining work or its results.
/// </summary>
public interface ICustomMiningTask
{
}
