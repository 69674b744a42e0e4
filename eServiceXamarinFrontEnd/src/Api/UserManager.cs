using System.Collections.Generic;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Api
{
    /// <summary>
    /// Thin wrapper over IRestService for account, profile, policy, lookup and notification calls.
    /// Every method forwards its arguments unchanged and returns the service's Task as is, so it
    /// adds no validation, retries or exception handling. Null or empty arguments reach the service
    /// untouched, and failures surface only when the caller awaits the Task.
    /// </summary>
    public class UserManager
    {
		/// <summary>
		/// Set only by the constructor. The instance is passed in, not created here, so the same
		/// service object can be shared with other managers.
		/// </summary>
		IRestService restService;

		public UserManager (IRestService service) {
			restService = service;
		}

		/// <summary>
		/// Writes the token onto the shared service, not onto this manager. Any other manager built
		/// on the same IRestService instance sees the new value too, and calls started after this
		/// point use it.
		/// </summary>
		public void setToken(string token) {
			restService.token = token;
		}

        /// <summary>
        /// API call to login the user.
        /// </summary>
        /// <param name="user">Username and password object.</param>
        /// <returns>
        /// User profile for successful login.
        /// </returns>
		public Task<LoginResponse> Login(User user)
		{
			// Nothing is stored here on success. To use the session, the caller has to pass any
			// token it gets from the response to setToken.
			return restService.Login (user);
		}

        /// <summary>
        /// API to logout the user.
        /// </summary>
        /// <param name="platform">iOS/ Android</param>
        /// <param name="deviceid">device id provided by iOS/Android</param>
		public Task<UserLogout> Logout(string platform,string deviceid)
		{
			// Takes the same platform and device id pair as getUserProfile. The token held on the
			// service is not cleared here, so the caller must reset it if later calls should go
			// out without it.
			return restService.Logout (platform, deviceid);
		}

        /// <summary>
        /// To verify the OTP sent 
        /// </summary>
        /// <param name="otpRequest">otp request object</param>
        public Task<OTPResponse> VerifyOtp(OTPRequest otpRequest)
        {
            return restService.VerifyOtp(otpRequest);
        }

        /// <summary>
        /// Verify OTP sent with national no login flow
        /// </summary>
        public Task<NFOTPResponse> NFVerifyOtp(NFOTPRequest otpRequest)
        {
            // The NF variants take their own request and response types. They are separate
            // endpoints, not overloads, so the flows must not be mixed for one sign-in.
            return restService.NFVerifyOtp(otpRequest);
        }

        /// <summary>
        /// To register the customers.
        /// </summary>
        /// <param name="user">UserRegister object</param>
        public Task<UserRegistrationResponse> Register(UserRegister user)
        {
            return restService.Register(user);
        }

        /// <summary>
        /// To register the customers with national no login flow
        /// </summary>
        public Task<NFUserRegistrationResponse> NFRegister(UserRegister user)
        {
            // Takes the same UserRegister input as Register, but returns an
            // NFUserRegistrationResponse instead of a UserRegistrationResponse.
            return restService.NFRegister(user);
        }

        /// <summary>
        /// To register the non customers.
        /// </summary>
        /// <param name="user">UserRegister object</param>
        public Task<UserRegistrationResponse> RegisterNonCustomer(UserRegister user)
        {
            return restService.RegisterNonCustomer(user);
        }

        /// <summary>
        /// To register the non customers with national no login flow.
        /// </summary>
        /// <param name="user">UserRegister object</param>
        public Task<NFUserRegistrationResponse> NFRegisterNonCustomer(UserRegister user)
        {
            return restService.NFRegisterNonCustomer(user);
        }

        /// <summary>
        /// To get user profile. 
        /// </summary>
        public Task<UserProfile> getUserProfile(string platform, string deviceid)
		{
			return restService.GetUserProfile (platform, deviceid);
		}

        /// <summary>
        /// To get user policy list.
        /// </summary>
        /// <returns>List of policy</returns>
        public Task<List<UserPolicyDetail>> getUserPolicyList(string nationalID,string phoneno)
        {
            return restService.getUserPolicyList(nationalID,phoneno);
        }

        /// <summary>
        /// To set password for user
        /// </summary>
        /// <param name="passwordRequest">setPassword request object.</param>
        public Task<bool> SetPassword(SetPasswordRequest passwordRequest)
        {
            return restService.SetPassword(passwordRequest);
        }

        /// <summary>
        /// To change password for user
        /// </summary>
        /// <param name="passwordRequest">forgetPassword request object.</param>
        public Task<bool> ForgotPassword(ForgotPasswordRequest passwordRequest)
        {
            return restService.ForgotPassword(passwordRequest);
        }

        /// <summary>
        /// To change password for user
        /// </summary>
        /// <param name="passwordRequest">forgetPassword request object.</param>
        public Task<ForgotPasswordResponse> ForgotPasswordNewFlow(ForgotPasswordRequest passwordRequest)
        {
            // Takes the same request type as ForgotPassword, but returns a response object instead
            // of a bool.
            return restService.ForgotPasswordNewFlow(passwordRequest);
        }

        /// <summary>
        /// To get all questions.
        /// </summary>
        /// <param name="isArabic">indicates application language is Arabic or not.</param>
        public Task<Questions> GetQuestionList(bool isArabic)
		{
			return restService.GetQuestionList(isArabic);
		}

        /// <summary>
        /// To get user email address from mobile number.
        /// </summary>
        /// <param name="mobile">mobile number</param>
        /// <returns>Returns userprelogin object with email address and other fields.</returns>
        public Task<Userprelogin> GetEmailFromMobile(string mobile)
        {
            return restService.GetEmailFromMobile(mobile);
        }

        /// <summary>
        /// To get user policy information.
        /// </summary>
        public Task<List<UserPolicyDetail>> GetUserPolicyInformation()
		{
			// Takes no identifiers, unlike getUserPolicyList, so any user context must come from
			// the state held on the service.
			return restService.getUserPolicyInformation ();
		}

        /// <summary>
        /// To update user profile.
        /// </summary>
        /// <param name="profiledetails">UserProfileUpdate request object.</param>
        public Task<UserProfileUpdateResponse> UpdateUserProfile(UserProfileUpdate profiledetails)
        {
            return restService.UpdateUserProfile(profiledetails);
        }

        /// <summary>
        /// To update non customer user profile.
        /// </summary>
        /// <param name="profiledetails">NonCustomerUserProfileUpdate request object.</param>
        public Task<UserProfileUpdateResponse> UpdateNonCustomerUserProfile(NonCustomerUserProfileUpdate profiledetails)
        {
            return restService.UpdateNonCustomerUserProfile(profiledetails);
        }

        /// <summary>
        /// Get countries 
        /// </summary>
		public Task<List<Countries>> GetAllCountries()
		{
			return restService.getAllCountries();
		}

        /// <summary>
        /// To get cities list by country.
        /// </summary>
        /// <param name="countryName">country name to retrieve cities</param>
        /// <param name="searchstring">string to be searched from cities list</param>
        /// <returns>List of cities</returns>
        public Task<List<Cities>> GetAllCitiesByCountry(string countryName,string searchstring)
        {
            return restService.getAllCitiesByCountry(countryName, searchstring);
        }

        /// <summary>
        /// To resend OTP
        /// </summary>
        /// <param name="email">Email ID/username to resend OTP.</param>
        public Task<bool> ResendOTP(string email)
        {
            return restService.ResendOTP(email);
        }

        /// <summary>
        /// Forwards the pre-login request unchanged and returns the service's response.
        /// </summary>
        public Task<UserPreLoginResponse> PreloginUser(UserPreLoginRequest user)
        {
            return restService.PreloginUser(user);
        }

        /// <summary>
        /// To get notification settings for user.
        /// </summary>
        /// <returns>Notification settings object.</returns>
        public Task<SettingsResponse> getNotificationSettings()
        {
            return restService.getNotificationSettings();
        }

        /// <summary>
        /// To update/save notification settings.
        /// </summary>
        /// <param name="settings">Settings object</param>
        /// <returns>true if notification settings are successfully updated.</returns>
        public Task<bool> UpdateNotificationSettings(Settings settings)
        {
            return restService.updateNotificationSettings(settings);
        }

        /// <summary>
        /// To register for push notifications.
        /// </summary>
        /// <param name="token">Device FCM PushToken.</param>
        /// <param name="custmerID">Customer ID</param>
        /// <returns>UserFCMRequest object.</returns>
        public Task<UserFCMRequest> RegisterFCMPushNotification(UserFCMRequest token, string custmerID)
        {
            // The customer id is sent beside the token object rather than inside it. Both must
            // refer to the same user.
            return restService.registerFCMNotification(token, custmerID);
        }

        /// <summary>
        /// To removed device from push notifications.
        /// </summary>
        /// <param name="token">Device FCM PushToken.</param>
        /// <param name="custmerID">Customer ID</param>
        /// <returns>UserFCMRequest object.</returns>
        public Task<UserFCMRequest> RemoveFCMPushNotification(UserFCMRequest token, string custmerID)
        {
            // Must be given the same token and customer id that were used to register, so the
            // matching device entry is the one removed.
            return restService.removeFCMNotification(token, custmerID);
        }

        /// <summary>
        /// To get all past push notifications received by the device.
        /// </summary>
        /// <param name="emailID">Username email address.</param>
        /// <returns>List of notifications.</returns>
        public Task<List<NotificationResponse>> getAllPushNotifications(string emailID)
        {
            return restService.getAllNotifications(emailID);
        }

        /// <summary>
        /// To update the user password.
        /// </summary>
        /// <param name="oldPwd">Old password to check against previously stored password.</param>
        /// <param name="newPwd">new password to store.</param>
        /// <param name="cnfrmPwd">new password typed again.</param>
        /// <returns>ChangePasswordResponse object.</returns>
        public Task<ChangePasswordResponse> updatePassword(string oldPwd,string newPwd,string cnfrmPwd)
        {
            // All three passwords go through as given. Any check that newPwd matches cnfrmPwd is
            // left to the service, because none happens here.
            return restService.updatePassword(oldPwd,newPwd,cnfrmPwd);
        }

    }
}
