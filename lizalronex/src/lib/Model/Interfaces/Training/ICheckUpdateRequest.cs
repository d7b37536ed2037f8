/*
 * Update-check request whose validation attributes require DeviceId and an Os of at least three
 * characters, with Version optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ICheckUpdateRequest
{
    [Required]
    string DeviceId { get; set; }

    string? Version { get; set; }

    [Required, MinLength(3)]
    string Os { get; set; }
}
