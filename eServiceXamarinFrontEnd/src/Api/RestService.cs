/*
 * Each public method is a client for one REST endpoint. It builds an absolute Uri from
 * PatternStrings.resturl and sends a GET or a POST through the one shared HttpClient, as
 * form-url-encoded pairs, a multipart form or JSON. It then reads the body as a string and turns
 * it into a model type with Json.NET. The bearer token reaches the server only through the token
 * setter, which writes it into the shared client's default headers, so it must be assigned before
 * any call that is to carry it. Failures are handled per method: some return the default object,
 * some rethrow, and some pass a non-success response to a private builder that turns the server's
 * ModelState or flat string map into a message field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using eServiceXamarinFrontEnd.Model;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.IO;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using eServiceXamarinFrontEnd.Constants;
using ModernHttpClient;
using Xamarin.Forms;


namespace eServiceXamarinFrontEnd.Api
{
	/// <summary>
	/// Every call here shares one HttpClient, and so shares its bearer header. Most methods either
	/// return a freshly constructed default object on failure or rethrow; the comments on each
	/// method say which.
	/// </summary>
	public class RestService: IRestService
	{
		/// <summary>
		/// Created once in the constructor and used by every method. The Authorization header lives
		/// on this object, so calls running at the same time all carry whichever token was assigned
		/// last.
		/// </summary>
		HttpClient client;
		/// <summary>
		/// Holds the raw token without the "Bearer " prefix, so reading token gives back exactly
		/// what was assigned and not the header text.
		/// </summary>
		private string _token;
		/// <summary>
		/// Setting the token replaces every default header on the shared client, not only
		/// Authorization, so anything added to DefaultRequestHeaders elsewhere is dropped on each
		/// assignment.
		/// </summary>
		public string token {
			get {
				return _token;
			}
			set {
				_token = value;

				// Clear comes before Add because DefaultRequestHeaders.Add would otherwise leave a
				// second Authorization value next to the old one.
				client.DefaultRequestHeaders.Clear ();
				// String concatenation turns a null value into the bare text "Bearer ", so
				// assigning null does not remove the header the way skipping the assignment would.
				client.DefaultRequestHeaders.Add ("Authorization", "Bearer "+ value);
			}
		}

		/// <summary>
		/// Nothing here sets a token, so requests made before the token setter first runs go out
		/// with no Authorization header.
		/// </summary>
		public RestService()
		{
			// NativeMessageHandler sends requests through the platform's own network stack instead
			// of the managed one.
			client = new HttpClient (new NativeMessageHandler ());
			// Response bodies larger than 256000 bytes make the read throw. Where a method catches
			// without rethrowing, such a response is returned as its empty default.
			client.MaxResponseContentBufferSize = 256000;
		}

		/// <summary>
		/// An error response is not checked here. Its body goes straight to the deserializer, and a
		/// non-list body throws, is logged, and gives an empty list.
		/// </summary>
		public async Task<List<ComplaintCategory>> GetComplaintCategoryList()
		{

			// The empty list is made before the request so that a caught exception leaves the
			// caller with an empty list rather than null. A body that is the JSON literal null
			// would still make the deserializer return null and replace it.
			List<ComplaintCategory> complaints = new List<ComplaintCategory>();
			// string.Format has no placeholder to fill in this URL, so the string.Empty argument
			// is ignored. The same pattern appears throughout this class.
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/complaintcategories/maincategories", string.Empty));
			// The Uri is built before the try block, so a resturl that does not form a valid
			// absolute URI throws UriFormatException to the caller, even in methods that otherwise
			// swallow errors.
			try
			{
				var response = await client.GetAsync(uri);
				// The body is read whatever the status code, and the deserializer gets it next
				// with no status check.
				var content =  await response.Content.ReadAsStringAsync ();
				complaints = JsonConvert.DeserializeObject <List<ComplaintCategory>>(content);
			}
			catch (Exception ex)
			{
				// Debug.WriteLine is compiled only into builds that define DEBUG, so in a release
				// build this catch leaves no trace and the caller sees just the empty list.
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return complaints;
		}

		/// <summary>
		/// Works like GetComplaintCategoryList, with the parent category id in the path. The status
		/// is not checked here either, so an error body reaches the deserializer, throws, and ends
		/// in an empty list.
		/// </summary>
		public async Task<List<ComplaintCategory>> GetComplaintSubCategoryList(int catetgoryID)
		{

			List<ComplaintCategory> complaints = new List<ComplaintCategory>();

			// The id is an int, so the path segment is its decimal text; for example 7 gives
			// ".../subcategories/7".
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/complaintcategories/subcategories/{0}", catetgoryID.ToString()));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				complaints = JsonConvert.DeserializeObject <List<ComplaintCategory>>(content);
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return complaints;
		}


		/// <summary>
		/// The request is multipart, and only the first attachment is sent; any further files in
		/// the list are ignored. Any failure, including an HTTP error status, returns an empty
		/// ReOpenComplaintResponse and does not throw.
		/// </summary>
		public async Task<ReOpenComplaintResponse> ReOpenComplaint(ReOpenComplaintRequest complaint)
		{
			// This default is returned when the status is not a success or anything throws.
			// Callers can tell failure only from its unset fields.
			ReOpenComplaintResponse complaintResponse = new ReOpenComplaintResponse();

			Uri reopenUri = new Uri (string.Format (PatternStrings.resturl + "/api/complaints/Reopencomplaintwithupload", string.Empty));

			try
			{

				var formContent = new MultipartFormDataContent ();

				ByteArrayContent fileContent = null;
				// Android reads files from AndroidFileList and other platforms read from fileList,
				// so a caller must fill the list that matches the running platform. The same
				// index, 0, is later used for the file name.
				if (Device.OS == TargetPlatform.Android) {
					// Count() is the LINQ extension, so a null list throws ArgumentNullException.
					// That exception is caught below and ends in the empty response.
					if (complaint.AndroidFileList.Count () != 0) {
						// The whole file is read into one byte array in memory before the request
						// is sent.
						fileContent = new ByteArrayContent (PatternStrings.ReadFully(complaint.AndroidFileList[0].GetStream()));
					}
				} else {
					if (complaint.fileList.Count () != 0) {
						fileContent = new ByteArrayContent (PatternStrings.ReadFully(complaint.fileList [0].GetStream ()));
					}
				}




				// ComplaintId is always sent. StringContent throws on a null string, which is
				// caught below and turns into the empty response.
				var ComplaintIdContent = new StringContent(complaint.ComplaintId);

				// Optional fields that are null are left out of the form entirely, not sent empty,
				// because StringContent cannot be built from a null string.
				StringContent CommentsContent=null;
				if (complaint.Comments != null) {
					CommentsContent = new StringContent(complaint.Comments);
				}
				StringContent reasonsContent=null;
				if (complaint.Reasons != null) {
					reasonsContent = new StringContent(complaint.Reasons);
				}

				StringContent LaststatusContent=null;
				if (complaint.Laststatus != null) {
					LaststatusContent = new StringContent(complaint.Laststatus);
				}

				// With no file picked, the form holds only the text fields and no "File" part.
				if (fileContent != null) {
					string imagename = "";
					if (Device.OS == TargetPlatform.Android) {
						// Path.GetFileName keeps only the last path segment. For example
						// "/storage/pics/a.jpg" gives "a.jpg", and that is the file name the
						// server receives.
						imagename = Path.GetFileName (complaint.AndroidFileList [0].FilePath);
					} else {
						imagename = Path.GetFileName (complaint.fileList [0].Path);
					}
					// The multipart field name "File" and the form keys below are what the server
					// binds to, so they must not be renamed.
					formContent.Add (fileContent, "File", imagename);
				}

				formContent.Add(ComplaintIdContent, "ComplaintId");
				if (CommentsContent != null) {
					formContent.Add(CommentsContent, "Comments");
				}
				if (reasonsContent != null) {
					formContent.Add(reasonsContent, "Reasons");
				}
				if (LaststatusContent != null) {
					formContent.Add(LaststatusContent, "Laststatus");
				}

				// The body is read before the status is checked, so on an error status it is read
				// and then discarded, and the default response is returned.
				var response = await client.PostAsync(reopenUri, formContent);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					complaintResponse = JsonConvert.DeserializeObject <ReOpenComplaintResponse>(content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return complaintResponse;
		}

		/// <summary>
		/// Apart from sending the file the same way as ReOpenComplaint, this always sends
		/// ComplaintCategoryId and Categoryname. Failures return an empty ComplaintModel and do not
		/// throw.
		/// </summary>
		public async Task<ComplaintModel> CreateComplaint(CreateComplaintRequest complaint)
		{
			// This default is what the caller gets on an error status or any caught exception. A
			// thrown exception never reaches the caller from inside the try block.
			ComplaintModel complaintResponse = new ComplaintModel();

			Uri registerUri = new Uri (string.Format (PatternStrings.resturl+"/api/complaints/create", string.Empty));

			try
			{

				var formContent = new MultipartFormDataContent ();

				ByteArrayContent fileContent = null;
				// The platform test and index 0 match ReOpenComplaint, so the same rule holds: the
				// caller must fill the list for the running platform, and only its first file is
				// sent.
				if (Device.OS == TargetPlatform.Android) {
					if (complaint.AndroidFileList.Count () != 0) {
						fileContent = new ByteArrayContent (PatternStrings.ReadFully(complaint.AndroidFileList[0].GetStream()));
					}
				} else {
					if (complaint.fileList.Count () != 0) {
						fileContent = new ByteArrayContent (PatternStrings.ReadFully(complaint.fileList [0].GetStream ()));
					}
				}

				// ComplaintCategoryId is sent unconditionally, so a null value throws here and
				// ends in the empty ComplaintModel instead of a request without the field.
				var ComplaintCategoryIdContent = new StringContent(complaint.ComplaintCategoryId);

				StringContent PolicyNoContent=null;
				if (complaint.PolicyNo != null) {
					PolicyNoContent = new StringContent(complaint.PolicyNo);
				}
				StringContent ComplaintRegardingContent=null;
				if (complaint.complaintRegarding != null) {
					ComplaintRegardingContent = new StringContent(complaint.complaintRegarding);
				}
				StringContent ComplaintSubCategoryIdContent=null;
				if (complaint.ComplaintSubCategoryId != null) {
					ComplaintSubCategoryIdContent = new StringContent(complaint.ComplaintSubCategoryId);
				}

				StringContent ComplaintDetailsContent=null;
				if (complaint.ComplaintDetails != null) {
					ComplaintDetailsContent = new StringContent(complaint.ComplaintDetails);
				}

				// Categoryname is also mandatory. A null value is caught like the category id and
				// gives the empty result.
				var CategorynameContent = new StringContent(complaint.Categoryname);

				if (fileContent != null) {
					string imagename = "";
					if (Device.OS == TargetPlatform.Android) {
						imagename = Path.GetFileName (complaint.AndroidFileList [0].FilePath);
					} else {
						imagename = Path.GetFileName (complaint.fileList [0].Path);
					}
					formContent.Add (fileContent, "File", imagename);
				}

				// The keys are sent exactly as written, including the lower-case
				// "complaintRegarding", so renaming one changes what the server receives.
				formContent.Add(ComplaintCategoryIdContent, "ComplaintCategoryId");
				if (PolicyNoContent != null) {
					formContent.Add(PolicyNoContent, "PolicyNo");
				}
				if (ComplaintSubCategoryIdContent != null) {
					formContent.Add(ComplaintSubCategoryIdContent, "ComplaintSubCategoryId");
				}
				if (ComplaintDetailsContent != null) {
					formContent.Add(ComplaintDetailsContent, "ComplaintDetails");
				}
				if (ComplaintRegardingContent != null) {
					formContent.Add(ComplaintRegardingContent, "complaintRegarding");
				}
				formContent.Add(CategorynameContent, "Categoryname");

				var response = await client.PostAsync(registerUri, formContent);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					// Only a success status reaches the deserializer. Any other status leaves the
					// empty ComplaintModel made at the start.
					complaintResponse = JsonConvert.DeserializeObject <ComplaintModel>(content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return complaintResponse;
		}

		/// <summary>
		/// Unlike the two category lists, this checks the status, so an error body never reaches
		/// the deserializer and an error simply gives an empty list.
		/// </summary>
		public async Task<List<ComplaintModel>> GetComplaintList()
		{
			List<ComplaintModel> complaints = new List<ComplaintModel>();


			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/complaints/currentusercomplaints", string.Empty));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					complaints = JsonConvert.DeserializeObject <List<ComplaintModel>>(content);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return complaints;
		}

		/// <summary>
		/// The status is not checked, so an error body is deserialized into UserProfile as it is.
		/// Json.NET by default ignores members it cannot match, so such a body usually gives a
		/// profile whose fields keep their defaults.
		/// </summary>
		public async Task<UserProfile> GetUserProfile(string platform, string deviceid)
		{
			UserProfile userProfile = new UserProfile();


			// platform and deviceid are joined into the path without escaping and end with a
			// trailing slash. A null value leaves an empty segment, as in ".../currentuserinfo//".
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/accounts/currentuserinfo/"+platform+"/"+deviceid+"/", string.Empty));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				userProfile = JsonConvert.DeserializeObject <UserProfile>(content);
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return userProfile;
		}

		/// <summary>
		/// Logout is a GET with the same path shape and error handling as GetUserProfile. Its
		/// result is whatever the body deserializes to, or the empty UserLogout if anything throws.
		/// </summary>
		public async Task<UserLogout> Logout(string platform, string deviceid)
		{
			UserLogout userLogout = new UserLogout();


			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/accounts/logout/"+platform+"/"+deviceid+"/", string.Empty));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				userLogout = JsonConvert.DeserializeObject <UserLogout>(content);
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return userLogout;
		}

		/// <summary>
		/// The format argument mobile has no placeholder in this URL. A non-success status is
		/// reported by setting username to "Not Found", while transport or parse errors are
		/// rethrown.
		/// </summary>
		public async Task<Userprelogin> GetEmailFromMobile( string mobile)
		{
			Userprelogin loginRespone = new Userprelogin();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/login", mobile));
			try
			{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("username", mobile)
				};

				// FormUrlEncodedContent escapes the value, so a mobile number such as "+9715" is
				// sent as "username=%2B9715".
				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					loginRespone = JsonConvert.DeserializeObject <Userprelogin>(content);
				}
				else{
					// The "Not Found" marker is the only signal of a non-success status, and the
					// body of that response is not parsed.
					loginRespone.username = "Not Found";
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				// throw ex resets the stack trace to this line. That applies to every rethrow in
				// this class.
				throw ex;
			}
			return loginRespone;
		}

		/// <summary>
		/// This posts to the same login endpoint as GetEmailFromMobile, but with the key
		/// "Username". On failure it returns the "Not Found" / "Error" markers instead of throwing.
		/// </summary>
		public async Task<UserPreLoginResponse> PreloginUser( UserPreLoginRequest user)
		{
			UserPreLoginResponse loginRespone = new UserPreLoginResponse();
			// string.Format with no arguments returns its format string unchanged, so this Uri is
			// just resturl followed by the path.
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/login"));
			try
			{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Username", user.Username)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					loginRespone = JsonConvert.DeserializeObject <UserPreLoginResponse>(content);
				}
				else{
					loginRespone.userName = "Not Found";
					// Both markers are set together, so callers can test either userName or role
					// to detect a rejected login.
					loginRespone.role = "Error";
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return loginRespone;
		}



		/// <summary>
		/// This is a password-grant token request. The status code is not checked, so an error body
		/// is deserialized into LoginResponse as it is. The json variable is built but never sent.
		/// </summary>
		public async Task<LoginResponse> Login(User user)
		{
			LoginResponse loginRespone = new LoginResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/token", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");

				// These three pairs make the body grant_type=password&username=...&password=...,
				// with each value form-escaped.
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("grant_type", "password"),
					new KeyValuePair<string, string>("username", user.username),
					new KeyValuePair<string, string>("password", user.password)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				// The deserialized LoginResponse is returned for both success and failure, so the
				// caller must inspect its fields to know whether a token came back.
				loginRespone = JsonConvert.DeserializeObject <LoginResponse>(content);
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return loginRespone;
		}

		/// <summary>
		/// A non-success status is turned into a message by CreateErrorResponseForUpdate, while a
		/// transport or parse failure is rethrown.
		/// </summary>
		public async Task<UserProfileUpdateResponse> UpdateNonCustomerUserProfile(NonCustomerUserProfileUpdate profiledetails)
		{
			UserProfileUpdateResponse updateResponse = new UserProfileUpdateResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/NonPolicyprofile", string.Empty));
			try
			{
				// Only the form-encoded fields are posted; this JSON content is unused. The same
				// is true wherever a json variable appears below.
				var json = new StringContent(JsonConvert.SerializeObject (profiledetails), Encoding.UTF8, "text/json");

				// Null properties are not skipped in form-encoded posts; FormUrlEncodedContent
				// writes them as empty values, so a null LastName goes out as "LastName=".
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("FirstName", profiledetails.FirstName),
					new KeyValuePair<string, string>("LastName", profiledetails.LastName),
					new KeyValuePair<string, string>("CallTime", profiledetails.CallTime),
					new KeyValuePair<string, string>("OMobileNo", profiledetails.OMobileNo),
					new KeyValuePair<string, string>("Email", profiledetails.Email),
					new KeyValuePair<string, string>("Mobileno", profiledetails.Mobileno),
					new KeyValuePair<string, string>("ContractAddress", profiledetails.ContractAddress)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					updateResponse = JsonConvert.DeserializeObject <UserProfileUpdateResponse>(content);
				} else {
					// The error builder runs synchronously and reads the body a second time. A
					// body it cannot parse throws here and is rethrown by the catch below.
					updateResponse = CreateErrorResponseForUpdate(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return updateResponse;
		}


		/// <summary>
		/// Only Email, Mobileno and ContractAddress are posted. Any other property set on
		/// profiledetails does not reach the server.
		/// </summary>
		public async Task<UserProfileUpdateResponse> UpdateUserProfile(UserProfileUpdate profiledetails)
		{
			UserProfileUpdateResponse updateResponse = new UserProfileUpdateResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/UpdateCustomer", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (profiledetails), Encoding.UTF8, "text/json");

				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", profiledetails.Email),
					new KeyValuePair<string, string>("Mobileno", profiledetails.Mobileno),
					new KeyValuePair<string, string>("ContractAddress", profiledetails.ContractAddress)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					updateResponse = JsonConvert.DeserializeObject <UserProfileUpdateResponse>(content);
				} else {
					updateResponse = CreateErrorResponseForUpdate(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return updateResponse;
		}


		public async Task<UserRegistrationResponse> Register(UserRegister user)
		{
			UserRegistrationResponse registerResponse = new UserRegistrationResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/create", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (user), Encoding.UTF8, "text/json");

				// Username falls back to MobileNo only when Email is null. An empty Email is still
				// used as the username.
				String Username = "";
				if (user.Email == null) {
					Username = user.MobileNo;
				} else {
					Username = user.Email;
				}

				// Email is sent as its own field and, when it is not null, also as Username. For
				// example, a null Email with MobileNo "0500" sends "Email=&Username=0500".
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", user.Email),
					new KeyValuePair<string, string>("Username",Username),
					new KeyValuePair<string, string>("Password", "<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("ConfirmPassword","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("CustomerId", user.CustomerId),
					new KeyValuePair<string, string>("PolicyNo", user.PolicyNo),
					new KeyValuePair<string, string>("MobileNo", user.MobileNo),
					new KeyValuePair<string, string>("OMobileNo", user.OMobileNo),
					new KeyValuePair<string, string>("Nationality", user.Nationality),
					new KeyValuePair<string, string>("City", user.City),
					new KeyValuePair<string, string>("CallTime", user.CallTime),
					new KeyValuePair<string, string>("FirstName", user.FirstName),
					new KeyValuePair<string, string>("LastName", user.LastName),
					new KeyValuePair<string, string>("Devicename", "mobile")
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					registerResponse = JsonConvert.DeserializeObject <UserRegistrationResponse>(content);
				} else {
					// A non-success status gives a UserRegistrationResponse whose message holds
					// the server's validation text, built by CreateErrorResponse.
					registerResponse = CreateErrorResponse(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return registerResponse;
		}

		/// <summary>
		/// This sends the same form as Register, but to the policyholder endpoint, and it parses
		/// errors into NFUserRegistrationResponse.
		/// </summary>
		public async Task<NFUserRegistrationResponse> NFRegister(UserRegister user)
		{
			NFUserRegistrationResponse registerResponse = new NFUserRegistrationResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/policyholder", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (user), Encoding.UTF8, "text/json");

				// Same username rule as Register: MobileNo is used only when Email is null.
				String Username = "";
				if (user.Email == null) {
					Username = user.MobileNo;
				} else {
					Username = user.Email;
				}

				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", user.Email),
					new KeyValuePair<string, string>("Username",Username),
					new KeyValuePair<string, string>("Password", "<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("ConfirmPassword","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("CustomerId", user.CustomerId),
					new KeyValuePair<string, string>("PolicyNo", user.PolicyNo),
					new KeyValuePair<string, string>("MobileNo", user.MobileNo),
					new KeyValuePair<string, string>("OMobileNo", user.OMobileNo),
					new KeyValuePair<string, string>("Nationality", user.Nationality),
					new KeyValuePair<string, string>("City", user.City),
					new KeyValuePair<string, string>("CallTime", user.CallTime),
					new KeyValuePair<string, string>("FirstName", user.FirstName),
					new KeyValuePair<string, string>("LastName", user.LastName),
					new KeyValuePair<string, string>("Devicename", "mobile")
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					registerResponse = JsonConvert.DeserializeObject <NFUserRegistrationResponse>(content);
				} else {
					// Errors are parsed by NFCreateErrorResponse, which applies the same
					// ModelState logic as CreateErrorResponse but produces an
					// NFUserRegistrationResponse.
					registerResponse = NFCreateErrorResponse(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return registerResponse;
		}

		/// <summary>
		/// This targets the noncustomer endpoint and returns the same response and error types as
		/// Register.
		/// </summary>
		public async Task<UserRegistrationResponse> RegisterNonCustomer(UserRegister user)
		{
			UserRegistrationResponse registerResponse = new UserRegistrationResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/noncustomer", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (user), Encoding.UTF8, "text/json");

				// Unlike Register, Username is always Email with no mobile fallback, and the
				// "Nationality" key is filled from NationalID. No CustomerId or PolicyNo is sent.
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("FirstName", user.FirstName),
					new KeyValuePair<string, string>("LastName", user.LastName),
					new KeyValuePair<string, string>("MobileNo", user.MobileNo),
					new KeyValuePair<string, string>("OMobileNo", user.OMobileNo),
					new KeyValuePair<string, string>("Nationality", user.NationalID),
					new KeyValuePair<string, string>("Email", user.Email),
					new KeyValuePair<string, string>("Username", user.Email),
					new KeyValuePair<string, string>("City", user.City),
					new KeyValuePair<string, string>("CallTime", user.CallTime),
					new KeyValuePair<string, string>("Password", "<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("ConfirmPassword","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("Devicename", "mobile")
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					registerResponse = JsonConvert.DeserializeObject <UserRegistrationResponse>(content);
				} else {
					registerResponse = CreateErrorResponse(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return registerResponse;
		}


		/// <summary>
		/// Same form as RegisterNonCustomer, posted to the nonpolicyholder endpoint, with errors
		/// parsed into NFUserRegistrationResponse.
		/// </summary>
		public async Task<NFUserRegistrationResponse> NFRegisterNonCustomer(UserRegister user)
		{
			NFUserRegistrationResponse registerResponse = new NFUserRegistrationResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/accounts/nonpolicyholder", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (user), Encoding.UTF8, "text/json");

				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("FirstName", user.FirstName),
					new KeyValuePair<string, string>("LastName", user.LastName),
					new KeyValuePair<string, string>("MobileNo", user.MobileNo),
					new KeyValuePair<string, string>("OMobileNo", user.OMobileNo),
					new KeyValuePair<string, string>("Nationality", user.NationalID),
					new KeyValuePair<string, string>("Email", user.Email),
					new KeyValuePair<string, string>("Username", user.Email),
					new KeyValuePair<string, string>("City", user.City),
					new KeyValuePair<string, string>("CallTime", user.CallTime),
					new KeyValuePair<string, string>("Password", "<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("ConfirmPassword","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("Devicename", "mobile")
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					registerResponse = JsonConvert.DeserializeObject <NFUserRegistrationResponse>(content);
				} else {
					registerResponse = NFCreateErrorResponse(response);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return registerResponse;
		}


		/// <summary>
		/// The result is true only on a success status. Errors are logged and give false, and the
		/// server's reason is discarded.
		/// </summary>
		public async Task<Boolean> SetPassword(SetPasswordRequest passwordRequest)
		{
			
			// The Uri is built outside the try block, so only a bad resturl can throw from this
			// method; every other failure becomes false.
			Uri passwordSetUri = new Uri (string.Format (PatternStrings.resturl + "/api/accounts/SetPassword", string.Empty));
			try
			{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", passwordRequest.Email),
					new KeyValuePair<string, string>("Password", passwordRequest.Password),
					new KeyValuePair<string, string>("ConfirmPassword", passwordRequest.ConfirmPassword),
					new KeyValuePair<string, string>("Code", passwordRequest.Code)
				};

				var response = await client.PostAsync(passwordSetUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				// The response body is read but not used; only the status decides the boolean.
				if (response.IsSuccessStatusCode) {
					return true;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}
			return false;
		}


		/// <summary>
		/// Exceptions are swallowed, so false stands both for a server rejection and for a network
		/// failure.
		/// </summary>
		public async Task<Boolean> ForgotPassword(ForgotPasswordRequest passwordRequest)
		{

			Uri passwordSetUri = new Uri (string.Format (PatternStrings.resturl+"/api/accounts/ForgotPassword", string.Empty));
			try
			{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", passwordRequest.Email)
				};

				var response = await client.PostAsync(passwordSetUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					return true;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}
			return false;
		}

		/// <summary>
		/// A non-success status or an exception sets errormessage to "Error". Neither case throws.
		/// </summary>
		public async Task<ForgotPasswordResponse> ForgotPasswordNewFlow(ForgotPasswordRequest passwordRequest)
		{
			ForgotPasswordResponse fpResponse = new ForgotPasswordResponse ();
			Uri passwordSetUri = new Uri (string.Format (PatternStrings.resturl+"/api/accounts/ForgotPasswordweb", string.Empty));
			try
			{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", passwordRequest.Email)
				};

				var response = await client.PostAsync(passwordSetUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					// On success the whole body is deserialized, so errormessage is whatever the
					// server put there and not a value set by this method.
					fpResponse = JsonConvert.DeserializeObject <ForgotPasswordResponse>(content);
				}
				else{
					fpResponse.errormessage= "Error";
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				fpResponse.errormessage= "Error";
			}
			return fpResponse;
		}


		/// <summary>
		/// Non-success statuses become a message, while transport and parse failures are rethrown
		/// to the caller.
		/// </summary>
		public async Task<OTPResponse>  VerifyOtp(OTPRequest otpRequest)
		{
			OTPResponse otpResponse = new OTPResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/otp/verification", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (otpRequest), Encoding.UTF8, "text/json");
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", otpRequest.Email),
					new KeyValuePair<string, string>("mobileno", otpRequest.mobileno),
					new KeyValuePair<string, string>("OTP",otpRequest.OTP)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					// Only on success does the body decide the result. Otherwise the empty
					// OTPResponse gets the fixed message set below.
					otpResponse= JsonConvert.DeserializeObject <OTPResponse>(content);
				} else {
					// Any non-success status is shown as "Invalid OTP", whatever the server's
					// actual reason was.
					otpResponse.message = "Invalid OTP";
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return otpResponse;
		}

		public async Task<NFOTPResponse>  NFVerifyOtp(NFOTPRequest otpRequest)
		{
			// Like VerifyOtp, but the form also carries the full registration details. The same
			// OTP check therefore also submits the account data to the otpverification endpoint.
			NFOTPResponse otpResponse = new NFOTPResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl+"/api/otp/otpverification", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (otpRequest), Encoding.UTF8, "text/json");
				// The key is "CustomerId", but its value is read from the property named
				// CustomeID.
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("Email", otpRequest.Email),
					new KeyValuePair<string, string>("mobileno", otpRequest.mobileno),
					new KeyValuePair<string, string>("OTP",otpRequest.OTP),
					new KeyValuePair<string, string>("CustomerId",otpRequest.CustomeID),
					new KeyValuePair<string, string>("PolicyNo",otpRequest.PolicyNo),
					new KeyValuePair<string, string>("Username",otpRequest.Username),
					new KeyValuePair<string, string>("Password","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("ConfirmPassword","<DEFAULT_PASSWORD>"),
					new KeyValuePair<string, string>("OMobileNo",otpRequest.OMobileNo),
					new KeyValuePair<string, string>("Nationality",otpRequest.Nationality),
					new KeyValuePair<string, string>("City",otpRequest.City),
					new KeyValuePair<string, string>("CallTime",otpRequest.CallTime),
					new KeyValuePair<string, string>("FirstName",otpRequest.FirstName),
					new KeyValuePair<string, string>("LastName",otpRequest.LastName),
					new KeyValuePair<string, string>("Devicename", "mobile")
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					otpResponse= JsonConvert.DeserializeObject <NFOTPResponse>(content);
				} else {
					// As in VerifyOtp, every non-success status collapses to the same "Invalid
					// OTP" text.
					otpResponse.message = "Invalid OTP";
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return otpResponse;
		}

		/// <summary>
		/// Turns an error body into a UserRegistrationResponse whose message is the only field set.
		/// It accepts either a ModelState object or a flat map of strings.
		/// </summary>
		private UserRegistrationResponse CreateErrorResponse(HttpResponseMessage response)
		{
			// This blocks on .Result inside an async caller. The body was already read once by the
			// caller, and this reads it again.
			var jsonResponse = response.Content.ReadAsStringAsync().Result;
			// The anonymous object only tells DeserializeAnonymousType what shape to read; its
			// empty dictionary is a type template. When the body has no ModelState key, the parsed
			// property is null.
			var responseObject = new
			{
				ModelState = new Dictionary<string, string[]>()

			};
			// For example {"Message":"The request is invalid.","ModelState":{"Email":["Taken"]}}
			// parses to a ModelState with one entry, and Message is ignored because the template
			// has no such member.
			var parsedResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, responseObject);
			UserRegistrationResponse errorResponse = new UserRegistrationResponse ();
			if (parsedResponse.ModelState != null) {
				// Each ModelState entry becomes one line: the messages for a single field are
				// joined with ". ", and the fields are separated by "\n". For example
				// {"Email":["Required","Invalid"]} gives "Required. Invalid\n".
				IEnumerable<string> errorMessages = parsedResponse.ModelState.Select(kvp => string.Join(". ", kvp.Value));
				// Count() and ElementAt re-run the Select on each pass. message starts null, and
				// += on a null string yields just the added text, so no leading "null" appears.
				for (int i = 0; i < errorMessages.Count (); i++) {
					errorResponse.message += errorMessages.ElementAt (i);
					errorResponse.message += "\n";
				}
			}
			else{
				// Without a ModelState object the body is read as a flat string-to-string map and
				// its values are concatenated with no separator. A body whose values are not
				// strings, or one that is not JSON, throws out of this method.
				var dictObj = JsonConvert.DeserializeObject <Dictionary<string,string>>(jsonResponse);

				// For example {"error":"x","error_description":"y"} gives the message "xy", in the
				// order the dictionary enumerates.
				foreach(KeyValuePair<string, string> s in dictObj)
				{
					errorResponse.message += s.Value;
				}
			}
			// If ModelState is present but empty, the loop never runs and message stays null.
			return errorResponse;
		}

		/// <summary>
		/// Same parsing as CreateErrorResponse, producing NFUserRegistrationResponse. The four
		/// builders in this class share this logic, so a change to one normally needs the same
		/// change in the others.
		/// </summary>
		private NFUserRegistrationResponse NFCreateErrorResponse(HttpResponseMessage response)
		{
			var jsonResponse = response.Content.ReadAsStringAsync().Result;
			var responseObject = new
			{
				ModelState = new Dictionary<string, string[]>()

			};
			var parsedResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, responseObject);
			NFUserRegistrationResponse errorResponse = new NFUserRegistrationResponse ();
			if (parsedResponse.ModelState != null) {
				IEnumerable<string> errorMessages = parsedResponse.ModelState.Select(kvp => string.Join(". ", kvp.Value));
				for (int i = 0; i < errorMessages.Count (); i++) {
					errorResponse.message += errorMessages.ElementAt (i);
					errorResponse.message += "\n";
				}
			}
			else{
				var dictObj = JsonConvert.DeserializeObject <Dictionary<string,string>>(jsonResponse);

				foreach(KeyValuePair<string, string> s in dictObj)
				{
					errorResponse.message += s.Value;
				}
			}
			return errorResponse;
		}

		/// <summary>
		/// Same parsing again, producing the UserProfileUpdateResponse returned by both profile
		/// update methods on a non-success status.
		/// </summary>
		private UserProfileUpdateResponse CreateErrorResponseForUpdate(HttpResponseMessage response)
		{
			var jsonResponse = response.Content.ReadAsStringAsync().Result;
			var responseObject = new
			{
				ModelState = new Dictionary<string, string[]>()

			};
			var parsedResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, responseObject);
			UserProfileUpdateResponse errorResponse = new UserProfileUpdateResponse();
			if (parsedResponse.ModelState != null) {
				IEnumerable<string> errorMessages = parsedResponse.ModelState.Select(kvp => string.Join(". ", kvp.Value));
				for (int i = 0; i < errorMessages.Count (); i++) {
					errorResponse.message += errorMessages.ElementAt (i);
					errorResponse.message += "\n";
				}
			}
			else{
				var dictObj = JsonConvert.DeserializeObject <Dictionary<string,string>>(jsonResponse);

				foreach(KeyValuePair<string, string> s in dictObj)
				{
					errorResponse.message += s.Value;
				}
			}
			return errorResponse;
		}

		/// <summary>
		/// This is used by the policy searches; its result is added to the returned list as a
		/// single error entry, so callers have to check message to tell it apart from a real
		/// policy.
		/// </summary>
		private UserPolicyDetail CreateErrorResponseForPolicy(HttpResponseMessage response)
		{
			var jsonResponse = response.Content.ReadAsStringAsync().Result;
			var responseObject = new
			{
				ModelState = new Dictionary<string, string[]>()

			};
			var parsedResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, responseObject);
			UserPolicyDetail errorResponse = new UserPolicyDetail();
			if (parsedResponse.ModelState != null) {
				IEnumerable<string> errorMessages = parsedResponse.ModelState.Select(kvp => string.Join(". ", kvp.Value));
				// Exactly two ModelState entries are taken as a message followed by a customer
				// care number, in the dictionary's enumeration order; any other count is joined
				// into message line by line, as in the other error builders.
				if (errorMessages.Count () == 2) {
					// For example {"ModelState":{"a":["No policy found"],"b":["800123"]}} gives
					// message "No policy found" and customercarenumber "800123".
					errorResponse.message = errorMessages.ElementAt (0);
					errorResponse.customercarenumber = errorMessages.ElementAt (1);
				} else {
					for (int i = 0; i < errorMessages.Count (); i++) {
						errorResponse.message += errorMessages.ElementAt (i);
						errorResponse.message += "\n";
					}
				}
			}
			else{
				// With no ModelState, the flat values are joined into message and
				// customercarenumber stays unset.
				var dictObj = JsonConvert.DeserializeObject <Dictionary<string,string>>(jsonResponse);

				foreach(KeyValuePair<string, string> s in dictObj)
				{
					errorResponse.message += s.Value;
				}
			}
			return errorResponse;
		}

		public async Task<List<UserPolicyDetail>> getUserPolicyList(string nationalID,string phoneno)
		{
			List<UserPolicyDetail> policyList = new List<UserPolicyDetail> ();

			// nationalID and phoneno are put into the path without escaping. Characters such as
			// '/' or '?' would change the route.
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/customerfields/customersearch/{0}/{1}/", nationalID,phoneno));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					policyList = JsonConvert.DeserializeObject <List<UserPolicyDetail>>(content);
				} else {
					// On an error status the returned list holds exactly one entry, the parsed
					// error. On success it holds the server's list, and transport failures are
					// rethrown.
					UserPolicyDetail upD = CreateErrorResponseForPolicy(response);
					policyList.Add (upD);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return policyList;
		}

		/// <summary>
		/// No user identifier is sent, so the only per-user input the server receives from this
		/// client is the default headers, such as the bearer token.
		/// </summary>
		public async Task<List<UserPolicyDetail>> getUserPolicyInformation()
		{

			List<UserPolicyDetail> policyList = new List<UserPolicyDetail> ();


			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/customerfields/currentcustomerdata/"));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					policyList = JsonConvert.DeserializeObject <List<UserPolicyDetail>>(content);
				} else {
					// The error handling matches getUserPolicyList, so the same single-entry error
					// list can come back from here.
					UserPolicyDetail upD = CreateErrorResponseForPolicy(response);
					policyList.Add (upD);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return policyList;
		}


		public async Task<Questions> GetQuestionList(Boolean isArabic)
		{
			Questions questions = new Questions ();
			// The boolean renders as "True" or "False" in the query string. The untyped
			// deserialize just before the typed one has no effect on the result.
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/reviews/getCreateReview?isArabic="+isArabic));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					var obj = JsonConvert.DeserializeObject (content);
					// A non-success status leaves the empty Questions made at the start, while
					// exceptions are rethrown.
					questions = JsonConvert.DeserializeObject <Questions>(content);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return questions;
		}

		/// <summary>
		/// Unlike ReOpenComplaint, this posts form-encoded fields with no file. Null fields go out
		/// as empty values rather than being dropped, and exceptions are rethrown.
		/// </summary>
		public async Task<EscalateComplaintResponse> EscalateComplaint(EscalateComplaintRequest complaint)
		{
			EscalateComplaintResponse complaintResponse = new EscalateComplaintResponse();
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/complaints/escalatecomplaintcustomer", string.Empty));
			try
			{
				var json = new StringContent(JsonConvert.SerializeObject (complaint), Encoding.UTF8, "text/json");
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("ComplaintId", complaint.ComplaintId),
					new KeyValuePair<string, string>("Comments", complaint.Comments),
					new KeyValuePair<string, string>("Reasons", complaint.Reasons),
					new KeyValuePair<string, string>("Laststatus",complaint.Laststatus)
				};

				var response = await client.PostAsync(uri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					// Only a success status is deserialized. Any other status returns the empty
					// EscalateComplaintResponse with no message.
					complaintResponse= JsonConvert.DeserializeObject <EscalateComplaintResponse>(content);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return complaintResponse;
		}

		public async Task<List<ComplaintTrackerResponse>> getComplaintTrackerStatus(String complaintID)
		{
			List<ComplaintTrackerResponse> trackerlist = new List<ComplaintTrackerResponse> ();


			// complaintID goes into the path unescaped. string.Format writes a null argument as
			// empty text, so a null id gives ".../complainttrackernew//".
			var uri = new Uri(string.Format(PatternStrings.resturl + "/api/complaints/complainttrackernew/{0}/", complaintID));
			try
			{
				var response = await client.GetAsync(uri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					trackerlist = JsonConvert.DeserializeObject <List<ComplaintTrackerResponse>>(content);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return trackerlist;
		}

		/// <summary>
		/// The review is posted as JSON. The response body and status are ignored, so the caller
		/// always receives a new, empty ReviewSubmitResponse unless an exception is thrown.
		/// </summary>
		public async Task<ReviewSubmitResponse> ReviewSubmitRequest(ReviewSubmit revSubmit)
		{
			ReviewSubmitResponse reviewSubmitResponse = new ReviewSubmitResponse ();
			Uri reviewSubmitUri = new Uri (string.Format (PatternStrings.resturl + "/api/reviews/createReview", string.Empty));
			try {
				// The object is serialized with Json.NET's default settings, so the JSON keys are
				// ReviewSubmit's property names as declared.
				String serialRevSubmit = JsonConvert.SerializeObject (revSubmit);
				String mediaType = "application/json";




				var response = await client.PostAsync (reviewSubmitUri, new StringContent (serialRevSubmit, Encoding.UTF8, mediaType));
				var content =  await response.Content.ReadAsStringAsync ();
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return reviewSubmitResponse;
		}


		/// <summary>
		/// A non-success status gives an empty list, while transport and parse errors are rethrown.
		/// </summary>
		public async Task<List<Countries>> getAllCountries () {
			Uri view_all_countries = new Uri (string.Format (PatternStrings.resturl + "/api/city/country")); 
			List<Countries> countries = new List<Countries>();
			try {
				var response = await client.GetAsync (view_all_countries);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					countries = JsonConvert.DeserializeObject<List<Countries>> (content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return countries;
		}

		/// <summary>
		/// An empty searchstring yields a URL ending in "/City/{country}/" with a trailing slash.
		/// </summary>
		public async Task<List<Cities>> getAllCitiesByCountry (string countryName, string searchstring="") {
			// Both values go into the path unescaped; for example "Oman" and "mus" give
			// ".../City/Oman/mus".
			Uri view_all_cities = new Uri (string.Format(PatternStrings.resturl + "/api/city/City/{0}/{1}", countryName, searchstring)); 
			List<Cities> cities = new List<Cities>();
			try {
				var response = await client.GetAsync (view_all_cities);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					cities = JsonConvert.DeserializeObject<List<Cities>> (content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return cities;
		}

		/// <summary>
		/// Despite the parameter's name, the value is sent under "MobileNo", and otpfor is always
		/// "registration".
		/// </summary>
		public async Task<Boolean> ResendOTP(String email)
		{
			// A malformed resturl throws from here. Every failure inside the try block becomes
			// false.
			Uri resendUri = new Uri (string.Format (PatternStrings.resturl + "/api/accounts/Resend", string.Empty));
			try
			{

				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("MobileNo", email),
					new KeyValuePair<string, string>("otpfor", "registration")
				};

				var response = await client.PostAsync(resendUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					return true;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}
			return false;
		}

		/// <summary>
		/// A non-success status returns the empty SettingsResponse, and exceptions are rethrown.
		/// </summary>
		public async Task<SettingsResponse> getNotificationSettings()
		{

			SettingsResponse settingsResponse = new SettingsResponse ();
			Uri settingsUri = new Uri (string.Format (PatternStrings.resturl + "/api/customerfields/usernotificationsdata"));
			try{
				var response = await client.GetAsync(settingsUri);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					settingsResponse = JsonConvert.DeserializeObject <SettingsResponse>(content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return settingsResponse;
		}


		public async Task<Boolean> updateNotificationSettings(Settings notificationSettings)
		{
			Uri settingsUri = new Uri (string.Format (PatternStrings.resturl + "/api/customerfields/updateusernotifications", string.Empty));
			try{
				var json = new StringContent(JsonConvert.SerializeObject (notificationSettings), Encoding.UTF8, "text/json");

				// Each flag is sent as its ToString() text; for a bool that is "True" or "False".
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("GetEmail", notificationSettings.GetEmail.ToString()),
					new KeyValuePair<string, string>("GetPushUps", notificationSettings.GetPushUps.ToString()),
					new KeyValuePair<string, string>("GetSms", notificationSettings.GetSms.ToString()),
					new KeyValuePair<string, string>("NotifyLanguage", notificationSettings.NotifyLanguage),
					new KeyValuePair<string, string>("UserName", notificationSettings.UserName)
				};

				var response = await client.PostAsync(settingsUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				// Unlike SetPassword, exceptions here are rethrown, so false means only that the
				// server answered with a non-success status.
				if (response.IsSuccessStatusCode) {
					return true;
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}

			return false;
		}

		/// <summary>
		/// The same token object is returned whether the call succeeded or failed, so callers
		/// cannot tell the outcome from the result.
		/// </summary>
		public async Task<UserFCMRequest> registerFCMNotification(UserFCMRequest fcmToken,String customerID)
		{
			// userid is sent from customerID, and token from the object's own token field, not
			// from the bearer token property of this class.
			Uri setFCMtoken = new Uri (string.Format (PatternStrings.resturl + "/api/complaints/registerforpushnotification", string.Empty));
			try{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("userid", customerID),
					new KeyValuePair<string, string>("token", fcmToken.token)
				};

				var response = await client.PostAsync(setFCMtoken, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					return fcmToken;
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return fcmToken;
		}

		/// <summary>
		/// As with registration, success and failure both return the same object.
		/// </summary>
		public async Task<UserFCMRequest> removeFCMNotification(UserFCMRequest fcmToken,String customerID)
		{
			// Same request shape as registerFCMNotification, posted to the delete endpoint.
			Uri removeFCMtoken = new Uri (string.Format (PatternStrings.resturl + "/api/complaints/deletepushnotificationtoken", string.Empty));
			try{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("userid", customerID),
					new KeyValuePair<string, string>("token", fcmToken.token)
				};

				var response = await client.PostAsync(removeFCMtoken, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					return fcmToken;
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
			}

			return fcmToken;
		}

			
		public async Task<List<NotificationResponse>> getAllNotifications(String emailId)
		{
			// A non-success status gives an empty list, and exceptions are rethrown.
			List<NotificationResponse> notificationResponse = new List<NotificationResponse> ();
			// The ?? "" binds to the whole concatenated string, which is never null, so it has no
			// effect; the user name and the date (in the invariant culture's format) are escaped.
			Uri notifURI = new Uri (string.Format (PatternStrings.resturl + "/api/complaints/getusernotifications?userName=" + Uri.EscapeDataString (emailId ?? "") + "&filter=1&afterDate=" + Uri.EscapeDataString (DateTime.Now.ToString (CultureInfo.InvariantCulture)) ?? "", string.Empty));
			try{
				var response = await client.GetAsync(notifURI);
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					notificationResponse = JsonConvert.DeserializeObject <List<NotificationResponse>>(content);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				throw ex;
			}
			return notificationResponse;
		}



		/// <summary>
		/// A success returns an empty response with no message, so a null message means success. On
		/// failure the server's validation text is returned, and exceptions yield the check
		/// connection text.
		/// </summary>
		public async Task<ChangePasswordResponse> updatePassword(String oldPwd, String newPawd, String cnfrmPwd)
		{
			ChangePasswordResponse cpResponse = new ChangePasswordResponse ();
			Uri updatePwdUri = new Uri (string.Format (PatternStrings.resturl + "/api/accounts/ChangePassword", string.Empty));
			try{
				var serialisedData = new List<KeyValuePair<string, string>>{
					new KeyValuePair<string, string>("OldPassword", oldPwd),
					new KeyValuePair<string, string>("NewPassword", newPawd),
					new KeyValuePair<string, string>("ConfirmPassword", cnfrmPwd),
				};

				var response = await client.PostAsync(updatePwdUri, new FormUrlEncodedContent(serialisedData));
				var content =  await response.Content.ReadAsStringAsync ();
				if (response.IsSuccessStatusCode) {
					// Success returns the response made above untouched, which is why its message
					// is still null.
					return cpResponse;
				}else{
					// The server's validation text is built by the password-change error builder,
					// which uses the same two body shapes as the other builders.
					cpResponse = CreateErrorResponseForUpdatePassowrd(response);
				}
			} catch (Exception ex) {
				Debug.WriteLine (@"				ERROR {0}", ex.Message);
				// Any exception, including a parse failure in the error builder, is reported with
				// the localized check-connection text rather than rethrown.
				cpResponse.message = Resx.AppResources.CheckInternetConnection;
			}
			return cpResponse;
		}

		/// <summary>
		/// Same parsing as the other error builders, producing the ChangePasswordResponse message
		/// shown after a rejected password change.
		/// </summary>
		private ChangePasswordResponse CreateErrorResponseForUpdatePassowrd(HttpResponseMessage response)
		{
			var jsonResponse = response.Content.ReadAsStringAsync().Result;
			var responseObject = new
			{
				ModelState = new Dictionary<string, string[]>()

			};
			var parsedResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, responseObject);
			ChangePasswordResponse errorResponse = new ChangePasswordResponse();
			if (parsedResponse.ModelState != null) {
				IEnumerable<string> errorMessages = parsedResponse.ModelState.Select(kvp => string.Join(". ", kvp.Value));
				for (int i = 0; i < errorMessages.Count (); i++) {
					errorResponse.message += errorMessages.ElementAt (i);
					errorResponse.message += "\n";
				}
			}
			else{
				var dictObj = JsonConvert.DeserializeObject <Dictionary<string,string>>(jsonResponse);

				foreach(KeyValuePair<string, string> s in dictObj)
				{
					errorResponse.message += s.Value;
				}
			}
			return errorResponse;
		}

	}
}
