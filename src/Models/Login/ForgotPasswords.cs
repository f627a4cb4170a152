/*
 * Carries only the e-mail address used to look up an account.
 */
namespace VallaTra.Models.Login
{
    public class ForgotPasswords
    {
        public string Email { get; set; }
    }
}
