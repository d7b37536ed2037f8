/*
 * Gives the challenge text for an address; both fields default to empty strings rather than null.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class DelegationChallengeResponse
    {
        public string Challenge { get; set; } = "";
        public string ZalronexAddress { get; set; } = "";
    }
}
