namespace eServiceXamarinFrontEnd.Model
{
    /// <summary>
    /// The signed-in user's record; customerId is empty for a user who holds no policy.
    /// </summary>
    public class UserProfile
    {
        public string id { get; set; }
        public string customerId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string mobileNo { get; set; }
        public string oMobileNo { get; set; }
        public string email { get; set; }
        public string callTime { get; set; }
        public string contractAddress { get; set; }
    }

    /// <summary>
    /// Reply to a profile update: the same shape as a password change reply, message null on success.
    /// </summary>
    public class UserProfileUpdateResponse : ChangePasswordResponse
    {
    }
}
