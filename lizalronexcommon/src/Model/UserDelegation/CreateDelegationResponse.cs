/*
 * Reports whether a delegation was created, with an error text and the resulting delegation.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class CreateDelegationResponse
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public UserDelegateDto Delegation { get; set; }
    }
}
