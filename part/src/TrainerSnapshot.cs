/*
 * Holds one trainer request together with its seed and a flag for whether it was sent. The global
 * alias cv names TrainerRequest.
 */
global using cv = li.zalronex.lib.Training.TrainerRequest;
using li.zalronex.lib.Training;
using li.zalronex.lib.model.Interfaces.Training;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public sealed class TrainerSnapshot
{
    private cv _trainerRequest;
    private string _trainerRequestSeed;
    private bool _trainerRequestSent = false;
}
