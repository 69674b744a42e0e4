using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Api;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>The three managers on one RestService, as App builds them, against the server stand-in.</summary>
	public class ApiManagersTests
	{
		readonly UserManager users;
		readonly ComplaintsManager complaints;

		public ApiManagersTests()
		{
			AndroidHost.Platform.Init();
			DependencyService.Get<ILocalize>().SetLocale(new CultureInfo("en"));
			var rest = new RestService();
			users = new UserManager(rest);
			complaints = new ComplaintsManager(rest);
			new ReviewManager(rest);
		}

		// As LoginViewModel: prelogin, and only a "Customer" goes on to /token under the name prelogin gave.
		async Task<LoginResponse> SignIn(string name, string password)
		{
			var prelogin = await users.PreloginUser(new UserPreLoginRequest { Username = name });
			if (prelogin.role != "Customer")
				return new LoginResponse();
			return await users.Login(new User { username = prelogin.userName, password = password });
		}

		[Fact]
		public async Task SignInGivesATokenOnlyForTheRightPassword()
		{
			using (new BackEnd())
			{
				Assert.Null((await SignIn("ahmed@example.com", "wrong-pass")).access_token);
				Assert.Equal("Error", (await users.PreloginUser(new UserPreLoginRequest { Username = "nobody@example.com" })).role);

				var login = await SignIn("966501234567", "Passw0rd!");
				Assert.False(string.IsNullOrEmpty(login.access_token));
				users.setToken(login.access_token);
				Assert.Equal("ahmed@example.com", (await users.getUserProfile("ANDROID", "dev-1")).email);
			}
		}

		[Fact]
		public async Task HolderRegistersVerifiesOtpSetsPasswordAndSignsIn()
		{
			using (var backEnd = new BackEnd())
			{
				var policy = (await users.getUserPolicyList("1023456789", "966502345678"))[0];
				Assert.Null(policy.message);
				// As RegPolicyHolderViewModel fills it from the policy found and the form.
				var registered = await users.NFRegister(new UserRegister { FirstName = policy.clientname, CustomerId = policy.clientid,
					PolicyNo = policy.contractno, MobileNo = policy.mobilework, Email = policy.emailId, Username = policy.emailId,
					Nationality = "Saudi Arabia", City = "Riyadh", CallTime = DateTime.Today.AddHours(14.5).ToString("hh:mm tt") });
				Assert.NotNull(registered.id);

				// As OTPVerificationViewModel: the registration's reply plus the customer's ID and policy.
				var otpRequest = new NFOTPRequest { Email = registered.email, mobileno = registered.mobileNo, Username = registered.userName,
					OMobileNo = registered.oMobileNo, Nationality = registered.nationality, City = registered.city, CallTime = registered.callTime,
					FirstName = registered.firstName, LastName = registered.lastName, CustomeID = policy.clientid, PolicyNo = policy.contractno };
				var otp = backEnd.Store.LastOtp("fatima@example.com");
				otpRequest.OTP = ((int.Parse(otp) + 1) % 1000000).ToString("D6");
				var wrong = await users.NFVerifyOtp(otpRequest);
				Assert.Equal("Invalid OTP", wrong.message);
				Assert.Null(wrong.otp);
				Assert.Null((await SignIn("fatima@example.com", "N3wPassw0rd")).access_token);

				otpRequest.OTP = otp;
				var verified = await users.NFVerifyOtp(otpRequest);
				Assert.Equal(otp, verified.otp);
				Assert.True(await users.SetPassword(new SetPasswordRequest { Email = verified.email, Code = verified.code,
					Password = "N3wPassw0rd", ConfirmPassword = "N3wPassw0rd" }));

				Assert.False(string.IsNullOrEmpty((await SignIn("966502345678", "N3wPassw0rd")).access_token));
			}
		}

		[Theory]
		[InlineData("12345", "966502345678", "invalidnat")]
		[InlineData("1023456789", "0502345678", "invalidmoboremail")]
		[InlineData("1023456789", "someone@example.com", "invalidnatormoboremail")]
		[InlineData("1099999999", "966502345678", "customernotfound")]
		[InlineData("1012345678", "966501234567", "alreadyregistered")]
		[InlineData("1023456789", "966509999999", "mobilematcherror")]
		public async Task CustomerSearchErrorCodes(string nationalId, string mobileOrEmail, string code)
		{
			using (new BackEnd())
			{
				var found = await users.getUserPolicyList(nationalId, mobileOrEmail);
				// RegSelectionViewModel reads the first entry's message, without tabs and line breaks.
				Assert.Equal(code, Regex.Replace(found.Single().message, @"\t|\n|\r", ""));
				Assert.Equal(code == "mobilematcherror" ? "8001240000" : null, found[0].customercarenumber);
			}
		}

		[Fact]
		public async Task ComplaintWithAttachmentIsListedTrackedAndEscalated()
		{
			using (new BackEnd())
			{
				users.setToken((await SignIn("ahmed@example.com", "Passw0rd!")).access_token);
				var policy = (await users.GetUserPolicyInformation())[0];
				var category = (await complaints.GetComplaintCategoryList()).Single(c => c.categoryName == "Policy");
				var file = Path.Combine(Path.GetTempPath(), "eservice-receipt-" + Guid.NewGuid().ToString("N") + ".txt");
				File.WriteAllText(file, "premium receipt 2026");
				// As NewComplaintRequestViewModel: the category, the policy and its subcategory, the details, the picked file.
				var created = await complaints.CreateComplaint(new CreateComplaintRequest { ComplaintCategoryId = category.complaintCategoryId,
					Categoryname = category.categoryName, PolicyNo = policy.contractno, ComplaintSubCategoryId = policy.complaintCategoryId,
					ComplaintDetails = "The premium was taken twice", fileList = new List<Plugin.Media.Abstractions.MediaFile>(),
					AndroidFileList = new List<FileData> { new FileData(file) } });
				File.Delete(file);
				Assert.NotEqual(0, created.complaintId);

				var listed = (await complaints.GetComplaintList()).Single(c => c.complaintId == created.complaintId);
				Assert.Equal(created.complaintNo, listed.complaintNo);
				Assert.Equal(2, listed.status);
				Assert.Equal(Path.GetFileName(file), listed.filelist.Single());
				using (var http = new HttpClient())
					Assert.Equal("premium receipt 2026", await http.GetStringAsync(PatternStrings.resturl + "/Upload/" + listed.attachementfolder + "/" + listed.filelist[0]));
				Assert.Equal(2, (await complaints.GetComplaintTrackerStatus(listed.complaintId.ToString())).Single().laststatus);

				// As ComplaintEscalateViewModel: the comments, the reason picked, status "3".
				var escalate = new EscalateComplaintRequest { ComplaintId = listed.complaintId.ToString(), Comments = "No answer for a week",
					Reasons = "Agent has not responded", Laststatus = "3" };
				Assert.Equal("3", (await complaints.EscalateComplaint(escalate)).laststatus);
				Assert.Equal(3, (await complaints.GetComplaintList()).Single().status);
				var last = (await complaints.GetComplaintTrackerStatus(listed.complaintId.ToString())).Last();
				Assert.Equal((3, "Agent has not responded", "No answer for a week"), (last.laststatus, last.reasons, last.comments));
				Assert.Null((await complaints.EscalateComplaint(escalate)).laststatus);
			}
		}
	}
}
