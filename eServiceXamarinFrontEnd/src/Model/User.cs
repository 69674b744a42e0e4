/*
 * Plain request and response classes with public properties and no logic, shaped for JSON exchange
 * through Json.NET. Three responses map the server's modelState key onto a validationError
 * property holding a ModelState error list. The two complaint requests carry attachments as lists
 * of MediaFile and FileData from the media and file picker plugins. Many classes repeat fields
 * instead of sharing a base, so a change to one shape must be copied by hand. With default
 * Json.NET settings, reading matches keys case-insensitively, so mixed casing such as mobileno and
 * Mobileno binds alike.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;


namespace eServiceXamarinFrontEnd.Model
{
    /// <summary>
    /// Three strings with no attributes or checks; under default settings, written JSON uses these
    /// lowercase names as declared.
    /// </summary>
    public class User
    {

        public string username { get; set; }
        public string password { get; set; }
        public string granttype { get; set; }
          
    }
    /// <summary>
    /// Same two fields as UserPreLoginResponse except for the casing of username, which default
    /// Json.NET reading treats as equal.
    /// </summary>
    public class Userprelogin
    {

        public string username { get; set; }
        public string role { get; set; }

    }
    /// <summary>
    /// Its three fields also appear in NonCustomerUserProfileUpdate with the same names, so both
    /// must be kept in step.
    /// </summary>
    public class UserProfileUpdate
    {
        public string Email { get; set; }
        public string Mobileno { get; set; }
        public string ContractAddress { get; set; }
    }
    public class NonCustomerUserProfileUpdate
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CallTime { get; set; }
        public string OMobileNo { get; set; }
        public string Email { get; set; }
        public string Mobileno { get; set; }
        public string ContractAddress { get; set; }
    }
    public class UserPreLoginResponse
    {
        public string userName { get; set; }
        public string role { get; set; }
    }
    public class UserPreLoginRequest
    {
        public String Username { get; set; }
    }
    public class UserFCMRequest
    {
        public String token { get; set; }
    }
    /// <summary>
    /// loginTrackId is an int, so JSON null there makes Json.NET throw and a missing key leaves 0;
    /// the timestamps stay raw strings, and extensionData, typed object, takes whatever JSON value
    /// arrives.
    /// </summary>
    public class UserLogout
    {
        public int loginTrackId { get; set; }
        public string userId { get; set; }
        public string ipAddress { get; set; }
        public string platForm { get; set; }
        public string macid { get; set; }
        public string loggedIn { get; set; }
        public string loggedOut { get; set; }
        public object extensionData { get; set; }
    }
    /// <summary>
    /// Dates and status come back as plain strings; complainttrackers stays null when the key is
    /// absent, so check it before iterating.
    /// </summary>
    public class printcomplaint 
    {
        public string accountnumber { get; set; }
        public string nationalid { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string mobilenumber { get; set; }
        public string emailid { get; set; }
        public string complaintrefnumber { get; set; }
        public string dateofcomplaint { get; set; }
        public string complaintcategory { get; set; }
        public string complaintstatus { get; set; }
        public string complaintdetails { get; set; }
        public List<ComplaintTrackerResponse> complainttrackers { get; set; }
    }
    public class OTPRequest
    {
        public String Email { get; set; }
        public String mobileno { get; set; }
        public String OTP { get; set; }
    }
    /// <summary>
    /// Repeats the OTPRequest fields and adds registration ones rather than inheriting; names are
    /// written as declared, CustomeID included.
    /// </summary>
    public class NFOTPRequest
    {
        public String Email { get; set; }
        public String mobileno { get; set; }
        public String OTP { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }
        public String ConfirmPassword { get; set; }
        public String OMobileNo { get; set; }
        public String Nationality { get; set; }
        public String City { get; set; }
        public String CallTime { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String Devicename { get; set; }
		public String CustomeID { get; set; }
		public String PolicyNo { get; set; }
    }
    public class NFOTPResponse 
    {
        public string email { get; set; }
        public string mobileno { get; set; }
        public string otp { get; set; }
        public string devicename { get; set; }
        public string code { get; set; }
        public string username { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// Typed object, so Json.NET stores whatever arrives: primitives as CLR values, nested
        /// objects and arrays as JToken instances, null as null.
        /// </summary>
        public object oMobileNo { get; set; }
        public object nationality { get; set; }
        public object city { get; set; }
        public object callTime { get; set; }
        public object isCustomer { get; set; }
        public object emailConfirmed { get; set; }
        public object webOtpSentVia { get; set; }
        public string password { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Binds the JSON key modelState to validationError; the property can be renamed freely,
        /// but the attribute string must match the server's key.
        /// </summary>
        [JsonProperty("modelState")]
        public ModelState validationError { get; set; }
    }
    public class OTPResponse 
    {
        public string Email { get; set; }
        public string mobileno { get; set; }
        public string OTP { get; set; }
        public string devicename { get; set; }
        public string code { get; set; }
        public string message { get; set; }
        [JsonProperty("modelState")]
        public ModelState validationError { get; set; }
    }
    public class ForgotPasswordRequest
    {
        public String Email { get; set; }
    }
    /// <summary>
    /// message is object while errormessage is string, so message may hold a non-string value and
    /// needs a type check before use.
    /// </summary>
    public class ForgotPasswordResponse
    {
        public string email { get; set; }
        public string mobileno { get; set; }
        public object message { get; set; }
        public string referrer { get; set; }
        public string code { get; set; }
        public string errormessage { get; set; }
    }
    /// <summary>
    /// extensionData is string here, unlike object in UserLogout, so a JSON object or array under
    /// that key fails to convert.
    /// </summary>
    public class Countries
    {
        public string countryCode { get; set; }
        public string countryName { get; set; }
        public string extensionData { get; set; }
    }
    public class Cities
    {
        public string cityname { get; set; }
    }

    public class UserRegistrationResponse
    {
        public string url { get; set; }
        public string id { get; set; }
        public string userName { get; set; }
        public object fullName { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Non-nullable bool and int: a missing key leaves false or 0, while JSON null makes
        /// Json.NET throw, so absence and false look the same.
        /// </summary>
        public bool emailConfirmed { get; set; }
        public int level { get; set; }
        public string joinDate { get; set; }
        public List<object> roles { get; set; }
        public List<object> claims { get; set; }
        public string message { get; set; }
        public string mobileno { get; set; }
        [JsonProperty("modelState")]
        public ModelState validationError { get; set; }
    }
    /// <summary>
    /// errors stays null when the key is absent or null, so callers must check it before reading
    /// messages.
    /// </summary>
    public class ModelState
    {
        public List<string> errors { get; set; }
    }
    
    /// <summary>
    /// Has no modelState mapping, so validation errors under that key are not read into this type;
    /// its bools and ints follow the same null rules as UserRegistrationResponse.
    /// </summary>
    public class NFUserRegistrationResponse
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public int level { get; set; }
        public string joinDate { get; set; }
        public object customerId { get; set; }
        public object policyNo { get; set; }
        public string mobileNo { get; set; }
        public string oMobileNo { get; set; }
        public string nationality { get; set; }
        public string city { get; set; }
        public string callTime { get; set; }
        public string licenseId { get; set; }
        public bool isCustomer { get; set; }
        public object isDeleted { get; set; }
        public object complaintCategoryId { get; set; }
        public object contractAddress { get; set; }
        public object staffID { get; set; }
        public string webOtpSentVia { get; set; }
        public string otpcreateddatetime { get; set; }
        public string email { get; set; }
        public bool emailConfirmed { get; set; }
        public object passwordHash { get; set; }
        public object securityStamp { get; set; }
        public object phoneNumber { get; set; }
        public bool phoneNumberConfirmed { get; set; }
        public bool twoFactorEnabled { get; set; }
        public object lockoutEndDateUtc { get; set; }
        public bool lockoutEnabled { get; set; }
        public int accessFailedCount { get; set; }
        public List<object> roles { get; set; }
        public List<object> claims { get; set; }
        public List<object> logins { get; set; }
        public string id { get; set; }
        public string userName { get; set; }
        public string message { get; set; }
    }
    public class ChangePasswordResponse
    {
        public string message { get; set; }
    }
    /// <summary>
    /// Dates and IDs travel as strings, so no format or range is checked here; attachments sit in
    /// two separate lists, MediaFile and FileData, and either may be null.
    /// </summary>
    public class CreateComplaintRequest
    {

        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
        public string Priority { get; set; }
        public string Owner { get; set; }
        public string Status { get; set; }
        public string AssignedTo { get; set;}
        public string StatusModifiedDate { get; set; }
        public string StatusModifiedBy { get; set; }
        public string ComplaintNo { get; set; }
        public string CustomerID { get; set; }
        public string ComplaintCategoryId { get; set; }
        public string PolicyNo { get; set; }
        public string ComplaintSubCategoryId { get; set; }
        public string ComplaintDetails { get; set; }
		public string Categoryname { get; set; }
  
		public List<MediaFile> fileList { get; set;}
		public List<FileData> AndroidFileList { get; set; }
        public string complaintRegarding { get; set; }


    }
    /// <summary>
    /// Same attachment pair as CreateComplaintRequest; ComplaintId and Laststatus are strings here
    /// though ReOpenComplaintResponse returns them as ints.
    /// </summary>
    public class ReOpenComplaintRequest
    {
        public string ComplaintId { get; set; }
        public String Comments { get; set; }
        public string Reasons { get; set; }
        public string Laststatus { get; set; }
        public List<MediaFile> fileList { get; set; }
        public List<FileData> AndroidFileList { get; set; }
    }
    public class ReOpenComplaintResponse
    {
        /// <summary>
        /// Each int field is non-nullable, so a JSON null in any of them makes Json.NET throw
        /// rather than read 0.
        /// </summary>
        public int complainttrackerId { get; set; }
        public int complaintId { get; set; }
        public int laststatus { get; set; }
        public int substatus { get; set; }
        public string lastStatusChangedon { get; set; }
        public string lastStatuschangedBy { get; set; }
        public string comments { get; set; }
        public string reasons { get; set; }
        public string attachementfolder { get; set; }
        public string assignedTo { get; set; }
        public string extensionData { get; set; }
    }
}
