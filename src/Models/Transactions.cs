/*
 * One top-up or withdrawal record, told apart by Type, with flags and dates for each stage:
 * pending, processed, cancelled, and two notification flags with their dates.
 */
using static VallaTra.Models.Enums;

namespace VallaTra.Models
{
    public class Transactions
    {
        public string UserId { get; set; }
        public string TransactionRef { get; set; }
        public TransactionType Type { get; set; }
        /// <summary>
        /// ApiServer adds AmountPaid to the pending balance while Pending and to the account
        /// balance once Processed, skipping cancelled records either way.
        /// </summary>
        public double AmountPaid { get; set; }
        public double ActualAmountPaid { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }
        public bool Pending { get; set; }
        public bool Processed { get; set; }
        public bool Cancelled { get; set; }
        public DateTime? DatePaid { get; set; }
        public DateTime? DateProcessed { get; set; }
        public DateTime? DateCancelled { get; set; }
        public DateTime? DateUserNotified { get; set; }
        public DateTime? DateMivinixNotified { get; set; }
        public string DocumentReference { get; set; }
        public string ProcessedBy { get; set; }
        public bool UserNotified { get; set; }
        public bool MivinixNotified { get; set; }
    }
}
