namespace li.zalronex.common.Model.Archive
{
    /// <summary>
    /// One user's total diffs and share count of valid Doge shares in an epoch.
    /// </summary>
    public class DogeDiffByUserDto
    {
        public string UserId { get; set; } = "";
        public long TotalDiff { get; set; }
        public int ShareCount { get; set; }
    }
}
