/*
 * Stores a fee setting under an Id, defaulting Fee to 5000 and limiting Message to 32 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace li.zalronex.common.model.Training
{
    public class GlobalFeeConfig
    {
        public string Id { get; set; }
        public ulong Fee { get; set; } = 5000;

        [MaxLength(32)]
        public string Message { get; set; } = string.Empty;
    }
}
