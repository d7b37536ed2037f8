using System.Collections.Concurrent;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.Training;

/// <summary>The trainers that the pool handed to this client, by trainer type.</summary>
public sealed class TrainerRegistry
{
    private readonly ConcurrentDictionary<TrainerType, TrainerResponse> _trainers = new();

    public TrainerRegistry(TrainerService trainerService)
    {
        trainerService.TrainerChanged += (_, trainer) => _trainers[trainer.TrainerType] = trainer;
    }

    public IReadOnlyCollection<TrainerType> Types => (IReadOnlyCollection<TrainerType>)_trainers.Keys;
}
