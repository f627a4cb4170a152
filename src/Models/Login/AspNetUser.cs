/*
 * User account fields with no password: the same seven that ApiServer's Login and LoginByID
 * answers carry.
 */
namespace VallaTra.Models.Login
{
    public class AspNetUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IDNumber { get; set; }
        public string PhoneNumber { get; set; }
    }
}
