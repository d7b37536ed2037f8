/*
 * Carries the same three byte fields as CheckSolutionRequestResponse, plus user, sub-user and
 * device strings and the epoch number.
 */
namespace li.zalronex.common.Model
{
    public class ElnetixSolutionRequest
    {
        public string DeviceId { get; set; }
        public string SubUserid { get; set; }
        public int Epoch { get; set; }

         public byte[] Nonce { get; set; }
        public byte[] PublicKey { get; set; }
        public byte[] RandomMiningSeed { get; set; }
        public string UserId { get; set; }
    }
}
