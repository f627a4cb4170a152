namespace VallaTra.Models
{
    public class WithdrawFee
    {
        // The fee in percent of the amount withdrawn.
        public double Rate { get; set; }
    }
}
