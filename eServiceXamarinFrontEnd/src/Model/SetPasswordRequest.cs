/*
 * An e-mail, a password with its confirmation and a code, carried together in one request.
 */
namespace eServiceXamarinFrontEnd.Model
{
    public class SetPasswordRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Code { get; set; }
    }
}
