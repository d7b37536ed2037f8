/*
 * Two flags stating whether a user's stats and profile are public.
 */
namespace li.zalronex.common.Model.UserDelegation
{
    public class IsPublicUserVm
    {
        public bool PublicStats { get; set; }
        public bool PublicProfile { get; set; }
    }
}
