/*
 * Holds the raw nonce, public key and mining seed bytes of a solution, with no length checks.
 */
namespace li.zalronex.common.Model
{
    public class CheckSolutionRequestResponse
    {
        public byte[] Nonce { get; set; }
        public byte[] PublicKey { get; set; }
        public byte[] RandomMiningSeed { get; set; }
    }
}
