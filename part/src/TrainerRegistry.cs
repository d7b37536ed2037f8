using li.zalronex.lib.model.Interfaces.Training;

/// <summary>The trainers that the pool handed to this client, by trainer type, as TrainerService keeps them.</summary>
public sealed class TrainerRegistry(TrainerService trainerService)
{
    public IReadOnlyCollection<TrainerType> Types => trainerService.TrainerTypes;
}
