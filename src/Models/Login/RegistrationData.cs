/*
 * Sign-up details, password included; ApiServer's Register needs a non-blank e-mail and a
 * password, and refuses an e-mail already registered.
 */
namespace VallaTra.Models.Login
{
    public class RegistrationData
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string IdNumber { get; set; }
        public string Password { get; set; }
    }
}
