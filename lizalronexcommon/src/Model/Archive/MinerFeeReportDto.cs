/*
 * Holds one fee row for an epoch and type: the fee count, the total it is measured against, and a
 * percentage stored as given rather than computed here.
 */
namespace li.zalronex.common.Model.Archive
{
    public class MinerFeeReportDto
    {
        public int Epoch { get; set; }
        public string Type { get; set; }
        public int Fee { get; set; }
        public int Total { get; set; }
        public decimal Percentage { get; set; }
    }
}
