/*
 * Contract for the app's asynchronous REST client, covering login, registration, one-time-password
 * checks, password changes, profile updates, complaints, policies, country and city lookups,
 * reviews and notification settings. Each operation returns a Task of a model type, so callers
 * await the result rather than block. Apart from the string token property, the contract holds no
 * state, and it defines no order in which calls must be made.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Api
{
    public interface IRestService
    {
		Task<LoginResponse> Login(User user);
        Task<Userprelogin> GetEmailFromMobile(string mobile);
        Task<UserPreLoginResponse> PreloginUser(UserPreLoginRequest user);
        Task<UserRegistrationResponse> Register(UserRegister user);
        /// <summary>
        /// The NF variants take the same request types as their plain counterparts but return
        /// separate response types, so callers must pick the variant that matches the response they
        /// expect.
        /// </summary>
        Task<NFUserRegistrationResponse> NFRegister(UserRegister user);
        Task<UserRegistrationResponse> RegisterNonCustomer(UserRegister user);
        Task<NFUserRegistrationResponse> NFRegisterNonCustomer(UserRegister user);
        Task<UserProfile> GetUserProfile(string platform, string deviceid);
        Task<OTPResponse> VerifyOtp(OTPRequest otpRequest);
        Task<NFOTPResponse> NFVerifyOtp(NFOTPRequest otpRequest);
        /// <summary>
        /// These two calls report only success or failure as a bool, while ForgotPasswordNewFlow
        /// returns a full response object for the same request type.
        /// </summary>
        Task<bool> SetPassword(SetPasswordRequest passwordRequest);
        Task<bool> ForgotPassword(ForgotPasswordRequest passwordRequest);
        Task<ForgotPasswordResponse> ForgotPasswordNewFlow(ForgotPasswordRequest passwordRequest);
        /// <summary>
        /// Held on the service instance instead of being passed to each method, so every caller of
        /// one instance reads and writes the same value.
        /// </summary>
        string token { get; set; }
        Task<List<UserPolicyDetail>> getUserPolicyInformation();
        Task<UserProfileUpdateResponse> UpdateUserProfile(UserProfileUpdate profiledetails);
        Task<UserProfileUpdateResponse> UpdateNonCustomerUserProfile(NonCustomerUserProfileUpdate profiledetails);
        Task<ComplaintModel> CreateComplaint(CreateComplaintRequest complaint);
        Task<ReOpenComplaintResponse> ReOpenComplaint(ReOpenComplaintRequest complaint);
        Task<List<ComplaintModel>> GetComplaintList();
        Task<List<ComplaintCategory>> GetComplaintCategoryList();
		Task<List<ComplaintCategory>> GetComplaintSubCategoryList(int catetgoryID);
        Task<List<UserPolicyDetail>> getUserPolicyList(String nationalID , string phoneno);
        Task<EscalateComplaintResponse> EscalateComplaint(EscalateComplaintRequest complaint);
        Task<Questions> GetQuestionList(bool isArabic);
        Task<ReviewSubmitResponse> ReviewSubmitRequest(ReviewSubmit revSubmit);
        Task<List<ComplaintTrackerResponse>> getComplaintTrackerStatus(string complaintID);
        Task<List<Countries>> getAllCountries();
        Task<UserLogout> Logout(string platform, string deviceid);
        Task<List<Cities>> getAllCitiesByCountry(string countryName, string searchstring);
        Task<bool> ResendOTP(string email);
		Task<SettingsResponse> getNotificationSettings();
		Task<bool> updateNotificationSettings(Settings notificationSettings);
		/// <summary>
		/// The customer ID is passed next to the token request rather than inside it, and the
		/// request type is returned as the result.
		/// </summary>
		Task<UserFCMRequest> registerFCMNotification(UserFCMRequest fcmToken, String customerID);
        Task<UserFCMRequest> removeFCMNotification(UserFCMRequest fcmToken, String customerID);
        Task<List<NotificationResponse>> getAllNotifications(String emailId);
        Task<ChangePasswordResponse> updatePassword(String oldPwd, String newPawd, String cnfrmPwd);

    }
}
