using li.zalronex.lib.model.Interfaces.Training;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Training
{
    public class CheckUpdateRequest : ICheckUpdateRequest
    {
        [Required]
        public string DeviceId { get; set; }
        public string Version { get; set; }
        [Required]
        [MinLength(3)]
        public string Os { get; set; }
    }
}
