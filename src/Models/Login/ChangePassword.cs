/*
 * Body of UpdatePassword; ApiServer refuses the change unless OldPassword matches the stored
 * password.
 */
namespace VallaTra.Models.Login
{
    public class ChangePassword
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
