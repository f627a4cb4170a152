/*
 * A transfer between two users, looked up by TransactionRef. The sender fills FromUserId and
 * AmountSent; on receipt, ApiServer sets ToUserId, Received, AmountReceived equal to AmountSent,
 * and the dates.
 */
namespace VallaTra.Models
{
    public class SendRequests
    {
        public int? id { get; set; }
        public string TransactionRef { get; set; }
        public string FromUserId { get; set; }
        public string ToUserId { get; set; }
        public double AmountSent { get; set; }
        public double? AmountReceived { get; set; }
        public bool Sent { get; set; }
        public bool Received { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? DateSent { get; set; }
        public DateTime? DateReceived { get; set; }
        public DateTime? LastModified { get; set; }
    }
}
