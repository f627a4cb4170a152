/*
 * Five bank account fields, all kept as text, the account type included.
 */
namespace VallaTra.Models
{
    public class CompanyBankDetails
    {
        public string Bank { get; set; }
        public string AccountHolder { get; set; }
        public string BankAccount { get; set; }
        public string BranchCode { get; set; }
        public string AccountType { get; set; }
    }
}
