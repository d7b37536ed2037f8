/*
 * Splits a user's delegations into those given and those received; both lists stay null until
 * assigned.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class DelegationVm
    {
        public List<UserDelegateDto> Giving { get; set; }
        public List<UserDelegateDto> Receiving { get; set; }

    }
}
