/*
 * A second payout shape, posted to api/WithdrawRequests, with fee fields and with account type and
 * bank as text. ApiServer checks ClientId and Amount against the balance and answers Insufficient
 * funds when Amount exceeds it.
 */
namespace VallaTra.Models
{
    public class Withdraws
    {
        public string ClientId { get; set; }
        public bool Client { get; set; }
        public string TransactionReference { get; set; }
        public double Amount { get; set; }
        public double TransactionFee { get; set; }
        public double WithdrawAmount { get; set; }
        public string AccountHolder { get; set; }
        public string AccountReference { get; set; }
        public string AccountType { get; set; }
        public string BankName { get; set; }
        public string BankAccount { get; set; }
        public string BranchCode { get; set; }
        public DateTime DateCreated { get; set; }
        public bool Processed { get; set; }
        public bool Reject { get; set; }
    }
}
