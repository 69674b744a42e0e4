namespace eServiceXamarinFrontEnd.Model
{
    /// <summary>
    /// Body of the password grant at /token; only the access token is read.
    /// </summary>
    public class LoginResponse
    {
        public string access_token { get; set; }
    }
}
