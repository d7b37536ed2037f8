using li.zalronex.lib.model.Interfaces.Training;
using System.ComponentModel.DataAnnotations;

namespace li.zalronex.common.Training;

public class CheckUpdateRequest : ICheckUpdateRequest
{
    [Required]
    public string DeviceId { get; set; }
    public string Version { get; set; }
    [Required]
    [MinLength(3)]
    public string Os { get; set; } //linux or windows
}
