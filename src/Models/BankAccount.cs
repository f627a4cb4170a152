/*
 * Holds the account number, type and branch code that are posted for bank account validation.
 */
namespace VallaTra.Models
{
    public class BankAccount
    {
        public string AccountNo { get; set; }

        public string AccountType { get; set; }

        public string BranchCode { get; set; }
    }
}
