/*
 * Names the delegation to revoke by its Zalronex address, which defaults to an empty string.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class RevokeDelegationRequest
    {
        public string ZalronexAddress { get; set; } = "";
    }
}
