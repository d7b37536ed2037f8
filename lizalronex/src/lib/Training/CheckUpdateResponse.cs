using li.zalronex.lib.model.Interfaces.Training;
using System;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Training
{
    public class CheckUpdateResponse : ICheckUpdateResponse
    {
        public string Version { get; set; }
        public byte[] UpdateScript { get; set; }
    }
}
