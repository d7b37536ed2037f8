/*
 * Describes one delegation between a delegator and a delegate, each by id and name, with an alias,
 * a creation time and a validity start. Only the validity end, ValidTo, is nullable.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class UserDelegateDto
    {
        public Guid DelegatorUserId { get; set; }
        public Guid DelegateUserId { get; set; }
        public string DelegatorName { get; set; }
        public string DelegateName { get; set; }

        public DateTime Created { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime? ValidTo { get; set; }

        public string Alias { get; set; }
    }
}
