/*
 * Holds the app's enums; each TransactionType member has a Description attribute with readable
 * text.
 */
using System.ComponentModel;

namespace VallaTra.Models
{
    public static class Enums
    {
        public enum TransactionType
        {
            [Description("Top Up")]
            TopUp,

            [Description("Withdrawal")]
            Withdrawal
        }
    }
}
