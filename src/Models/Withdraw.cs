/*
 * A payout request as AddWithdraw posts it, with account type and bank as integer codes rather
 * than names. ApiServer accepts it only for a known UserId and an AmountRequested above zero and
 * within the balance.
 */
namespace VallaTra.Models
{
    public class Withdraw
    {
        public string UserId { get; set; }
        public string TransactionReference { get; set; }
        public double AmountRequested { get; set; }
        public double AmountPaidOut { get; set; }
        public string AccountHolder { get; set; }
        public string AccountNo { get; set; }
        public string BranchCode { get; set; }
        public int AccountType { get; set; }
        public int Bank { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }
        public bool Processed { get; set; }
        public DateTime? DateTimeProcessed { get; set; }
        public string ProcessedBy { get; set; }
    }
}
