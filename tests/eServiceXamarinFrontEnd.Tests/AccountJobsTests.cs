/*
 * Drives the app through a Phone, whose Do takes text commands such as "tap", "type", "pick" and
 * "answer" and returns the screen it ends on as text, and checks that text for the account jobs.
 * Each test opens its own Phone and disposes it at the end. OTPs are read back from
 * phone.BackEnd.Store with LastOtp and typed in, so the screen path uses exactly what the server
 * issued. Expected messages come through Text, so they follow the app's resource lookup instead of
 * fixed English.
 */
using eServiceServer;
using eServiceXamarinFrontEnd.Resx;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>The account jobs through the screen: sign in, register, OTP, passwords, resuming a registration, language.</summary>
	public class AccountJobsTests
	{
		/// <summary>
		/// Resolves a resource key as the XAML extension does, by setting Text and calling
		/// ProvideValue with no service provider; the result follows the culture currently set,
		/// which is why the Arabic test switches back to English before it ends.
		/// </summary>
		static string Text(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

		static readonly string[] ToNonHolderForm = { "tap Registration", "tap gridOption#2", "tap Register" };

		/// <summary>
		/// Fills every non-holder field and submits; picking City 0 after typing Jed takes the
		/// first suggestion, which another test shows is Jeddah. Only the email varies, so a taken
		/// address can be tried before a new one.
		/// </summary>
		static string[] NonHolderForm(string email) =>
			new[] { "type FirstName Lina", "type MobileNo 966557778899", "type Email " + email, "type City Jed", "pick City 0", "tap NonHolderRegister" };

		/// <summary>
		/// A wrong password for a seeded user and an unknown user must both give the same
		/// incorrect-credentials status text.
		/// </summary>
		[Theory]
		[InlineData("ahmed@example.com", "wrong-pass")]
		[InlineData("nobody@example.com", "Passw0rd!")]
		public void AWrongSignInShowsTheIncorrectCredentialsText(string user, string password)
		{
			using (var phone = new Phone())
				Assert.Contains("Status Label \"" + Text("UserName_password_Incorrect") + "\"", phone.SignIn(user, password));
		}

		[Fact]
		public void HolderFoundBySearchRegistersAfterFixingTheForm()
		{
			using (var phone = new Phone())
			{
				// The holder form only opens after the ID and mobile search succeeds, and it comes
				// prefilled from the matching customer: the name as a label, the policy number in
				// an entry.
				var form = phone.Do("tap Registration", "type ID 1023456789", "type Mobile 966502345678", "tap Register");
				Assert.StartsWith("RegPolicyHolderPage", form);
				Assert.Contains("FirstName Label \"Fatima Al-Harbi\"", form);
				Assert.Contains("PolicyNo Entry \"30020001\"", form);
				// A mobile without the 966 prefix and an email without a domain each show a
				// validation message and keep HolderRegister disabled.
				form = phone.Do("type Mobile1 0502345678", "type Email fatima@", "type City Riy", "pick City 0");
				Assert.Contains("MobileNoValidationMessage Label \"" + Text("PhoneNumberValidation") + "\"", form);
				Assert.Contains("EmailValidationMessage Label", form);
				Assert.Contains("HolderRegister Button \"Register\" [disabled]", form);
				var otp = phone.Do("type Mobile1 966502345678", "type Email fatima@example.com", "tap HolderRegister");
				Assert.StartsWith("OTPVerificationPage", otp);
				Assert.NotNull(phone.BackEnd.Store.LastOtp("fatima@example.com"));
			}
		}

		[Fact]
		public void NonHolderRegistersWithPickedNationalityAndCity()
		{
			using (var phone = new Phone())
			{
				phone.Do(ToNonHolderForm);
				// With a nationality typed but none picked, the city Mum gets no suggestions, and
				// an empty first name plus a partial email keep Register disabled.
				var form = phone.Do("type Nationality India", "type City Mum", "type FirstName", "type Email lina@");
				Assert.Contains("City AutoComplete \"Mum\" suggestions []", form);
				Assert.Contains("FnameValidationMessage Label \"" + Text("CustomerNameCannotBeEmpty") + "\"", form);
				Assert.Contains("EmailValidationMessage Label", form);
				Assert.Contains("NonHolderRegister Button \"Register\" [disabled]", form);
				Assert.Contains("City AutoComplete \"Jed\" suggestions [0:Jeddah]", phone.Do("type Nationality Sau", "pick Nationality 0", "type City Jed"));
				Assert.Contains("ALERT \"Alert\" \" 'sara@example.com' is already taken.", phone.Do(NonHolderForm("sara@example.com")));
				Assert.StartsWith("OTPVerificationPage", phone.Do("answer OK", "type Email lina@example.net", "tap NonHolderRegister"));
			}
		}

		[Fact]
		public void TheNonHolderFormStaysUpWhileTheServerCantBeReached()
		{
			using (var phone = new Phone())
			{
				phone.Do("tap Registration", "tap gridOption#2");
				// The server is stopped after the option is chosen but before the form opens, so
				// the form's city lookup runs with nothing to answer it.
				phone.BackEnd.Dispose();
				phone.Do("tap Register", "type City Jed");
				// The city lookup waits a quiet second.
				System.Threading.Thread.Sleep(1500);
				// An empty command only reads the screen again after the wait: the form must still
				// be up and Jed must still offer Jeddah without the server.
				var form = phone.Do("");
				Assert.StartsWith("RegNonPolicyHolderPage", form);
				Assert.Contains("City AutoComplete \"Jed\" suggestions [0:Jeddah]", form);
			}
		}

		[Fact]
		public void OtpVerifiedAndResentThenPasswordSetAndSignedIn()
		{
			using (var phone = new Phone())
			{
				phone.Do(ToNonHolderForm);
				phone.Do(NonHolderForm("lina@example.net"));
				// The first OTP is kept so the resend can be shown to issue a different one.
				var first = phone.BackEnd.Store.LastOtp("lina@example.net");
				Assert.Contains("ALERT \"Alert\" \"Invalid OTP\"", phone.Do("type OTPNo 000000", "tap OTPNext"));
				phone.Do("answer OK", "tap ResendOTP");
				var otp = phone.BackEnd.Store.LastOtp("lina@example.net");
				Assert.NotEqual(first, otp);
				Assert.StartsWith("SetPasswordPage", phone.Do("type OTPNo " + otp, "tap OTPNext"));
				Assert.Contains("Submit Button \"Save\" [disabled]", phone.Do("type Password Lina2024", "type ConfirmPassword Lina2025"));
				// Matching passwords enable Save, but abc is sent and ends in the generic error
				// alert; a valid password then returns to the login page.
				Assert.Contains("ALERT \"Alert\" \"Error has occured. Please retry\"", phone.Do("type Password abc", "type ConfirmPassword abc", "tap Submit"));
				Assert.StartsWith("LoginPage", phone.Do("answer OK", "type Password Lina2024", "type ConfirmPassword Lina2024", "tap Submit"));
				Assert.StartsWith("HomePage", phone.SignIn("lina@example.net", "Lina2024"));
			}
		}

		[Fact]
		public void ForgotPasswordByEmailSendsTheLinkAndByMobileGoesThroughTheOtp()
		{
			using (var phone = new Phone())
			{
				Assert.Contains("ALERT \"Alert\" \"" + Text("EnterValidEmailId") + "\"", phone.Do("tap Forgot", "type Email nobody@example.com", "tap Submit"));
				var web = phone.Do("answer OK", "type Email sara@example.com", "tap Submit");
				Assert.Contains("ALERT \"Alert\" \"" + Text("PasswordResetMessage") + "\"", web);
				Assert.Contains("ForgotPasswordPage", web);
				Assert.StartsWith("ForgotPasswordOTPView", phone.Do("answer OK", "tap Forgot", "type Email 966501234567", "tap Submit"));
				Assert.Contains("ALERT \"Alert\" \"Invalid OTP\"", phone.Do("type OTPNo 000000", "tap OTPNext"));
				var otp = phone.Do("answer OK", "type OTPNo " + phone.BackEnd.Store.LastOtp("ahmed@example.com"), "tap OTPNext");
				Assert.StartsWith("SetPasswordPage", otp);
				phone.Do("type Password Newer123", "type ConfirmPassword Newer123", "tap Submit");
				Assert.StartsWith("LoginPage", phone.SignIn("ahmed@example.com", "Passw0rd!"));
				Assert.StartsWith("HomePage", phone.SignIn("ahmed@example.com", "Newer123"));
			}
		}

		[Fact]
		public void AnUnfinishedRegistrationIsOfferedAtTheNextStartAndResumedOnItsOtpPage()
		{
			using (var phone = new Phone())
			{
				phone.Do("tap Registration", "type ID 1034567890", "type Mobile 966503456789", "tap Register", "type City Riyadh", "tap HolderRegister");
				// Holder registration was left after HolderRegister, before any OTP was entered.
				// At the next start a bare Do shows the incomplete-registration popup; option #2
				// goes to the login page and the offer returns on the next restart, while option
				// #1 resumes on the OTP page.
				phone.Restart();
				var popup = phone.Do();
				Assert.StartsWith("IncompleteUserRegistration", popup);
				Assert.Contains(Text("incompleteregistrationtext"), popup);
				Assert.StartsWith("LoginPage", phone.Do("tap #2"));
				phone.Restart();
				Assert.StartsWith("OTPVerificationPage", phone.Do("tap #1"));
				var otp = phone.BackEnd.Store.LastOtp("966503456789");
				Assert.StartsWith("SetPasswordPage", phone.Do("type OTPNo " + otp, "tap OTPNext"));
				// Once the OTP is accepted the registration no longer counts as unfinished, so the
				// next start goes straight to the login page.
				phone.Restart();
				Assert.StartsWith("LoginPage", phone.Do());
			}
		}

		[Fact]
		public void ArabicChosenOnTheSignInPageComesBackRightToLeftAndSurvivesARestart()
		{
			using (var phone = new Phone())
			{
				Assert.Contains("PasswordPlaceHolderLabelEnglish", phone.Do("tap SideMenuButton", "tap Language", "answer Cancel"));
				var arabic = phone.Do("tap SideMenuButton", "tap Language", "answer Arabic");
				phone.Restart();
				// The Arabic screen must be identical after a restart, so the language choice is
				// kept across starts.
				Assert.Equal(arabic, phone.Do());
				Assert.StartsWith("LoginPage \"تسجيل الدخول\"", arabic);
				Assert.Contains("PasswordPlaceHolderLabelArabic Label \"*\"", arabic);
				Assert.DoesNotContain("PasswordPlaceHolderLabelEnglish", arabic);
				Assert.Contains("Status Label \"اسم المستخدم أو كلمة المرور غير صحيحة.\"", phone.SignIn("ahmed@example.com", "wrong-pass"));
				// Back to English: the translations' culture is kept for the process, as on a phone until it restarts.
				phone.Do("tap SideMenuButton", "tap Language", "answer English");
			}
		}

		[Theory]
		[InlineData("12345", "966502345678", "invalidnat")]
		[InlineData("12345", "12", "invalidnatormoboremail")]
		[InlineData("1023456789", "12", "invalidmoboremail")]
		[InlineData("1099999999", "966502345678", "customernotfound")]
		[InlineData("1012345678", "966501234567", "alreadyregistered")]
		[InlineData("1023456789", "966500000000", "mobilematcherror")]
		public void TheCustomerSearchTellsEachMistake(string nid, string mobile, string code)
		{
			using (var phone = new Phone())
			{
				var screen = phone.Do("tap Registration", "type ID " + nid, "type Mobile " + mobile, "tap Register");
				// Each row pairs an ID and mobile with the resource key of the expected status;
				// string.Format fills any placeholder in that text with Store.CareNumber.
				Assert.Contains("Status Label \"" + string.Format(Text(code), Store.CareNumber) + "\"", screen);
				Assert.Contains("Register Button \"Continue\" [disabled]", screen);
			}
		}
	}
}
