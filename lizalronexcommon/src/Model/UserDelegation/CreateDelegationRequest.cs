/*
 * Asks to delegate to a Zalronex address with a signed message. Every field except Alias defaults
 * to an empty string, so Alias alone is null when unset.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class CreateDelegationRequest
    {
        public string Alias { get; set; }
        public string ZalronexAddress { get; set; } = "";
        public string Message { get; set; } = "";
        public string Signature { get; set; } = "";
    }
}
