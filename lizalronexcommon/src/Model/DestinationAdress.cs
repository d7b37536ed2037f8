/*
 * Pairs a destination id with an integer amount; the constructor needs both, and the setters allow
 * later changes.
 */
namespace li.zalronex.common.Model
{
    public class DestinationAdress
    {
        public DestinationAdress(string id, long amount)
        {
            Id = id;
            Amount = amount;
        }

        public string Id { get; set; }
        public long Amount { get; set; }
    }
}
