/*
 * Carries a user's banking record: it is fetched by user id from the server and posted back to
 * update it, with Bank held as a number.
 */
namespace VallaTra.Models
{
    public class BankDetails
    {      
        public int Bank { get; set; }

        public string AccountHolder { get; set; }

        public string UserId { get; set; }
        
        public string AccountType { get; set; }

        public string AccountNumber { get; set; }

        public string BranchCode { get; set; }
    }
}
