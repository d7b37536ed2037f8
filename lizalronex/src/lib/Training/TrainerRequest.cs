using li.zalronex.lib.model.Interfaces.Training;
using System;

namespace li.zalronex.lib.Training
{
    public class TrainerRequest : ITrainerRequest
    {
        public string Os { get; set; }
        public TrainerType Type { get; set; }
        public string Variant { get; set; }
        public string ClientVersion { get; set; }
    }
}
