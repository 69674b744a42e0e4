/*
 * Holds the fields of a registration as plain strings with no checks of its own, so any of them
 * may be left null or empty.
 */
namespace eServiceXamarinFrontEnd.Model
{
    /// <summary>
    /// Registration details, sent to the service as form fields.
    /// </summary>
    public class UserRegister
    {
        public string CustomerId { get; set; }
        public string PolicyNo { get; set; }
        public string MobileNo { get; set; }
        public string OMobileNo { get; set; }
        public string Nationality { get; set; }
        public string NationalID { get; set; }
        public string City { get; set; }
        public string CallTime { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Password and ConfirmPassword are separate values, and nothing in this class compares
        /// them.
        /// </summary>
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
