/*
 * Drives the app through a Phone, which runs user commands on a rendered screen backed by a fresh
 * server store, and checks both the rendered text and the store afterwards. Each test opens its
 * own Phone in a using block and signs in, by default as the seeded holder. It then issues tap,
 * type, pick and answer commands and compares lines of the render. Tests edit the store directly,
 * under its lock, to act as the back office, and dispose the back end to cut the connection. A few
 * tests write or clear Akavache cache entries, or send a MessagingCenter message, to set the app's
 * push-token and notification state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Akavache;
using eServiceServer;
using User = eServiceServer.User;
using eServiceXamarinFrontEnd.Model;
using Xamarin.Forms;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>The home and account-settings jobs, through the screen, as a holder (Ahmed) and a non-holder (Sara).</summary>
	public class HomeJobsTests
	{
		/// <summary>
		/// Looks up the server-side record of a seeded account by user name. First throws if no
		/// such user exists, so a test that removed the user cannot call this for it afterwards.
		/// </summary>
		static User Seeded(Phone phone, string user) => phone.BackEnd.Store.Users.First(u => u.UserName == user);

		/// <summary>
		/// Splitting the render into lines makes Assert.Contains match a whole line exactly, while
		/// Assert.Contains on the unsplit string only looks for a substring.
		/// </summary>
		static string[] Lines(string screen) => screen.Split('\n');

		/// <summary>
		/// The first row is the holder, who has a national id; the second is the non-holder, whose
		/// id line renders empty and who sees suggestion wording.
		/// </summary>
		[Theory]
		[InlineData("ahmed@example.com", "Ahmed Al-Salem!", "1012345678", true)]
		[InlineData("sara@example.com", "Sara Al-Qahtani!", "", false)]
		public void HomeShowsTheNameIdTilesAndButtonsOfAHolderOrNot(string user, string name, string id, bool holder)
		{
			using (var phone = new Phone())
			{
				var home = Lines(phone.SignIn(user));
				Assert.StartsWith("HomePage", home[0]);
				Assert.Contains("CustomerName Label \"" + name + "\"", home);
				Assert.Contains("CustomerID Label \"" + id + "\"", home);
				Assert.Equal(holder, home.Contains("NationalIDLabel Label \"National ID\""));
				// Worked example for the non-holder: off is " [disabled]" and word is
				// "Suggestion", so the expected line is ReOpenComplaint Button "Re-opened
				// Suggestions" [disabled]. For the holder the same line ends in "Re-opened
				// Complaints" with no suffix.
				var off = holder ? "" : " [disabled]";
				var word = holder ? "Complaint" : "Suggestion";
				Assert.Contains("NewComlaintReqst Button \"New " + word + " Request\"", home);
				Assert.Contains("ReOpenComplaint Button \"Re-opened " + word + "s\"" + off, home);
				// Unlike the other buttons, the holder's escalate caption is lower case
				// ("complaints"), so it is spelled out here rather than built from word.
				Assert.Contains("EscalateComplaint Button \"Escalated " + (holder ? "complaints" : "Suggestions") + "\"" + off, home);
				Assert.Contains("StatusInformation Button \"" + word + "s Status\"", home);
				Assert.Contains("PolicyDetails Button \"Policy Details\"" + off, home);
				Assert.Contains("ProfileInformation Button \"Profile Information\"", home);
				// The profile was asked for with the host's device id.
				Assert.Contains(phone.BackEnd.Store.Logins, l => l.UserId == Seeded(phone, user).Id && l.Platform == "ANDROID" && l.Device == Environment.MachineName);
				// Tapping a disabled control makes the screen report an error, which Phone.Do
				// turns into an InvalidOperationException whose message begins with the command
				// and the report.
				if (!holder)
					Assert.Contains("PolicyDetails is disabled", Assert.Throws<InvalidOperationException>(() => phone.Do("tap PolicyDetails")).Message);
			}
		}

		[Fact]
		public void AHolderOpensHisPoliciesAndAPolicysDetails()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var list = phone.Do("tap PolicyDetails");
				Assert.StartsWith("PolicyListPage \"Policy Details\"", list);
				// Rows are counted from 0, so tapping row 1 below opens the second policy, the
				// savings plan whose list line is checked next.
				Assert.Contains("PolicyListView ListView 2 rows", list);
				Assert.Contains("Policy Category | Savings Plan | Policy Number | 30010002 | Policy Start Date | 15, July 2021", list);
				var details = Lines(phone.Do("tap PolicyListView 1"));
				Assert.StartsWith("PolicyDetailsPage", details[0]);
				Assert.Contains("AccntNumber Label \"AC30010002\"", details);
				Assert.Contains("PolicyName Label \"Savings Plan\"", details);
				Assert.Contains("PolicyNumber Label \"30010002\"", details);
				Assert.Contains("PremiumAmount Label \"750 SAR\"", details);
				Assert.StartsWith("PolicyListPage", phone.Do("back"));
			}
		}

		[Fact]
		public void AHolderWithoutLoadedPoliciesOpensHisProfileAndComplaints()
		{
			using (var phone = new Phone())
			{
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.CustomerOf("1012345678").Policies.Clear();
				phone.SignIn();
				Assert.StartsWith("ProfileInformationPage", phone.Do("tap ProfileInformation"));
				// The side menu's Profile row leads to the same profile page as the home button.
				Assert.StartsWith("ProfileInformationPage", phone.Do("back", "tap SideMenuButton", "tap Profile"));
				Assert.StartsWith("ComplaintsListPage", phone.Do("back", "tap StatusInformation"));
			}
		}

		[Fact]
		public void AHolderUpdatesHisEmailAndAddress()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var profile = Lines(phone.Do("tap ProfileInformation"));
				Assert.StartsWith("ProfileInformationPage", profile[0]);
				Assert.Contains("CustomerID Label \"AC30010001\"", profile);
				Assert.Contains("NationalID Label \"1012345678\"", profile);
				Assert.Contains("Email Label \"ahmed@example.com\"", profile);
				phone.Do("tap EditEmail", "type EmailEditor ahmed.salem@example.com", "tap SaveEmail",
					"tap EditAddress", "type AddressEditor Olaya Street, Riyadh", "tap SaveAddress",
					"tap EditOtherMobile", "type OtherMobileEditor 966559876543", "tap SaveOtherMobile");
				Assert.StartsWith("ALERT \"Alert\" \"Your profile information has been updated successfully.\"", phone.Do("tap Save"));
				Assert.StartsWith("HomePage", phone.Do("answer OK"));
				var ahmed = Seeded(phone, "ahmed@example.com");
				// Only the other mobile was edited, so the primary Mobile keeps its seeded value
				// while email and contract address take the typed ones.
				Assert.Equal(("ahmed.salem@example.com", "Olaya Street, Riyadh", "966501234567"), (ahmed.Email, ahmed.ContractAddress, ahmed.Mobile));
			}
		}

		[Fact]
		public void ANonHolderUpdatesHerNameAndTimeToCall()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("sara@example.com");
				var profile = Lines(phone.Do("tap ProfileInformation"));
				Assert.StartsWith("NonCustomerProfilePage", profile[0]);
				// The stored call time shows in 12-hour form with a leading zero.
				Assert.Contains("Timetocall Label \"04:30 PM\"", profile);
				phone.Do("tap EditFirstName", "type FirstNameEditor Sarah", "tap SaveFirstName",
					"tap EditTimetocall", "type TimeToCallEditor 14:30", "tap SaveTimetocall");
				Assert.StartsWith("ALERT \"Alert\" \"Your profile information has been updated successfully.\"", phone.Do("tap Save"));
				Assert.StartsWith("HomePage", phone.Do("answer OK"));
				var sara = Seeded(phone, "sara@example.com");
				// The editor took "14:30" in 24-hour form; the server stores it as "2:30 PM", with
				// no leading zero. The untouched last name stays as seeded.
				Assert.Equal(("Sarah", "Al-Qahtani", "2:30 PM"), (sara.FirstName, sara.LastName, sara.CallTime));
			}
		}

		[Theory]
		[InlineData("ahmed@example.com", "OtherMobile", "0501234567", "OtherMobileNumberValidationMessage Label \"Enter a valid mobile number with the country code, without + or a leading zero.\"")]
		[InlineData("ahmed@example.com", "OtherMobile", "", "OtherMobileNumberValidationMessage Label \"Enter a valid mobile number with the country code, without + or a leading zero.\"")]
		[InlineData("ahmed@example.com", "Email", "ahmed@", "EmailValidationMessage Label \"Please enter a valid email ID.\"")]
		[InlineData("ahmed@example.com", "Email", "", "EmailValidationMessage Label \"Please enter a valid email ID.\"")]
		[InlineData("sara@example.com", "Email", "sara.example.com", "EmailValidationMessage Label \"Please enter a valid email ID.\"")]
		[InlineData("sara@example.com", "Mobile", "9665012", "MobileNumberValidationMessage Label \"Enter a valid mobile number with the country code, without + or a leading zero.\"")]
		[InlineData("sara@example.com", "LastName", "", "LastNameValidationMessage Label \"This field cannot be empty.\"")]
		public void AProfileEntryItsPageRejectsShowsItsMessageAndCannotBeSaved(string user, string field, string text, string message)
		{
			using (var phone = new Phone())
			{
				phone.SignIn(user);
				// Worked example: field "Email" and text "ahmed@" give "tap EditEmail" then "type
				// EmailEditor ahmed@". An empty text types nothing into the editor, which the page
				// still rejects.
				var page = phone.Do("tap ProfileInformation", "tap Edit" + field, "type " + field + "Editor " + text);
				Assert.Contains(message, Lines(page));
				// The per-field save must fail, and the page-level Save button must not appear, so
				// an invalid entry cannot be sent.
				Assert.Throws<InvalidOperationException>(() => phone.Do("tap Save" + field));
				Assert.DoesNotContain("Save Button", page);
			}
		}

		[Theory]
		[InlineData("ahmed@example.com", "sara@example.com", "ProfileInformationPage")]
		[InlineData("sara@example.com", "ahmed@example.com", "NonCustomerProfilePage")]
		public void AnUpdateTheServerRefusesIsShownAndTheProfileStays(string user, string taken, string page)
		{
			using (var phone = new Phone())
			{
				phone.SignIn(user);
				// Each row types the other seeded user's email, which the server refuses as taken.
				phone.Do("tap ProfileInformation", "tap EditEmail", "type EmailEditor " + taken, "tap SaveEmail");
				Assert.StartsWith("ALERT \"Alert\" \"Email '" + taken + "' is already taken.", phone.Do("tap Save"));
				Assert.StartsWith(page, phone.Do("answer OK"));
				// A seeded user's email equals the user name, so this shows the refused update
				// left the stored record unchanged.
				Assert.Equal(user, Seeded(phone, user).Email);
			}
		}

		[Fact]
		public void NotificationSettingsLoadChangeAndSave()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var settings = Lines(phone.Do("tap SideMenuButton", "tap Settings"));
				Assert.StartsWith("SettingsPage", settings[0]);
				// The switch line shows the stored preference. In the picker line the asterisk
				// marks the selected option, English at index 1.
				Assert.Contains("GetSms Switch on", settings);
				Assert.Contains("NotifyLanguage Picker \"Select Language\" [0:Arabic | *1:English]", settings);
				// Tapping the switch flips GetSms off, and typing "Arabic" into the picker selects
				// that option before the save.
				Assert.StartsWith("ALERT \"Alert\" \"Your settings have been updated successfully.\"", phone.Do("tap GetSms", "type NotifyLanguage Arabic", "tap Save"));
				var ahmed = Seeded(phone, "ahmed@example.com");
				Assert.Equal((false, true, true, "ar"), (ahmed.GetSms, ahmed.GetEmail, ahmed.GetPushUps, ahmed.Lang));
				Assert.StartsWith("ALERT \"Alert\" \"Your settings have been updated successfully.\"", phone.Do("answer OK", "tap GetPushUps", "tap Save"));
				Assert.False(ahmed.GetPushUps);
			}
		}

		[Fact]
		public void ASettingsSaveThatFailsIsShown()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				phone.Do("tap SideMenuButton", "tap Settings", "tap GetEmail");
				// The back office has removed the account: the server refuses the save.
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.Users.Remove(Seeded(phone, "ahmed@example.com"));
				// With the user gone from the store, the server rejects the save and the page
				// shows its message as an alert.
				Assert.StartsWith("ALERT \"Alert\" \"The request is invalid.\"", phone.Do("tap Save"));
				// The server can't be reached.
				phone.BackEnd.Dispose();
				Assert.StartsWith("ALERT \"Alert\" \"Please check your internet connection and try again.\"", phone.Do("answer OK", "tap Save"));
				Assert.StartsWith("SettingsPage", phone.Do("answer OK"));
			}
		}

		[Theory]
		[InlineData("Settings", "ALERT \"Alert\" \"Please check your internet connection and try again.\"")]
		[InlineData("ChangePassword", "Status Label \"Please check your internet connection and try again.\"")]
		public void ASettingsPageOpenedOrSavedOfflineSaysSo(string row, string shown)
		{
			// Settings reports being offline as soon as it opens, as an alert. The password page
			// opens and only shows the message in its Status label after a save attempt.
			using (var phone = new Phone())
			{
				phone.SignIn();
				phone.Do("tap SideMenuButton");
				phone.BackEnd.Dispose();
				var page = phone.Do("tap " + row);
				if (row == "ChangePassword")
					page = phone.Do("type OldPassword Passw0rd!", "type NewPassword N3wPass!", "type ConfirmPassword N3wPass!", "tap Save");
				Assert.Contains(shown, page);
			}
		}

		[Fact]
		public void AChangedPasswordSignsIn()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var page = phone.Do("tap SideMenuButton", "tap ChangePassword", "type OldPassword Passw0rd!", "type NewPassword N3wPass!");
				// Save stays disabled until the confirmation has been typed.
				Assert.Contains("Save Button \"Save\" [disabled]", page);
				Assert.StartsWith("ALERT \"Alert\" \"Your password has been changed successfully.\"", phone.Do("type ConfirmPassword N3wPass!", "tap Save"));
				// Once the alert is answered, the page is still the password page with a masked
				// old-password entry.
				Assert.Contains("OldPassword Entry [***************] (password)", phone.Do("answer OK"));
				Assert.StartsWith("LoginPage", phone.Do("back", "tap SideMenuButton", "tap SignOut"));
				// The new password is accepted at sign-in, so the server stored it.
				Assert.StartsWith("HomePage", phone.SignIn("ahmed@example.com", "N3wPass!"));
			}
		}

		[Theory]
		[InlineData("Passw0rd?", "N3wPass!", "N3wPass!", "Incorrect password.")]
		[InlineData("Passw0rd!", "N3wPass!", "N3wPass?", "The NewPassword and confirmation password do not match.")]
		[InlineData("Passw0rd!", "N3w!", "N3w!", "The NewPassword must be at least 6 characters long.")]
		public void APasswordChangeTheServerRefusesShowsWhyAndKeepsThePassword(string old, string password, string confirm, string why)
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var page = phone.Do("tap SideMenuButton", "tap ChangePassword", "type OldPassword " + old, "type NewPassword " + password,
					"type ConfirmPassword " + confirm, "tap Save");
				// The expected text ends in a backslash and n, which is how the screen renders the
				// line break that follows the server's message.
				Assert.Contains("Status Label \"" + why + "\\n\"", page);
				Assert.StartsWith("LoginPage", phone.Do("back", "tap SideMenuButton", "tap SignOut"));
				// The default sign-in still uses the original password, so a refused change left
				// it unchanged.
				Assert.StartsWith("HomePage", phone.SignIn());
			}
		}

		[Fact]
		public void TheGuideOpensAfterSignInAndItsMenuSetsTheLanguage()
		{
			using (var phone = new Phone())
			{
				// Home first; the guide opens on its timer, 2 s later.
				Assert.DoesNotContain("UserGuide", phone.Do("type Email sara@example.com", "type Password Passw0rd!", "tap Login"));
				var guide = phone.Do("");
				for (var end = DateTime.UtcNow.AddSeconds(10); !guide.StartsWith("UserGuide") && DateTime.UtcNow < end; guide = phone.Do(""))
					Thread.Sleep(100);
				Assert.StartsWith("UserGuide \"User Guide\"", guide);
				Assert.Contains("Nctitle Label \"New Complaint Request\"", guide);
				// Cancelling the language sheet leaves the English labels. Answering Arabic on the
				// next line relabels the guide at once.
				Assert.Contains("Nctitle Label \"New Complaint Request\"", phone.Do("tap SideMenuButton", "tap Language", "answer Cancel"));
				Assert.Contains("Nctitle Label \"طلب شكوى جديدة\"", phone.Do("tap SideMenuButton", "tap Language", "answer Arabic"));
				var home = phone.Do("back");
				Assert.StartsWith("HomePage", home);
				Assert.Contains("WelcomeLabel Label \"مرحباً\"", home);
			}
		}

		[Theory]
		[InlineData("ahmed@example.com", "Profile", "ProfileInformationPage")]
		[InlineData("sara@example.com", "Profile", "NonCustomerProfilePage")]
		[InlineData("ahmed@example.com", "Settings", "SettingsPage")]
		public void ASideMenuRowOpensItsJob(string user, string row, string page)
		{
			using (var phone = new Phone())
			{
				phone.SignIn(user);
				var menu = phone.Do("tap SideMenuButton");
				Assert.Contains("menu SideMenuPage", menu);
				// The side menu has no Review row.
				Assert.DoesNotContain("Review", menu);
				Assert.StartsWith(page, phone.Do("tap " + row));
				Assert.DoesNotContain("menu SideMenuPage", phone.Do("back"));
			}
		}

		[Fact]
		public void TheLanguageChosenAtHomeRelabelsHomeAndItsMenuAndIsKept()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("sara@example.com");
				Assert.StartsWith("ACTION SHEET \"Select Language\"", phone.Do("tap SideMenuButton", "tap Language"));
				Assert.Contains("SettingsLabel Label \"الإعدادات\"", phone.Do("answer Arabic", "tap SideMenuButton"));
				var home = phone.Do("back");
				Assert.Contains("WelcomeLabel Label \"مرحباً\"", home);
				Assert.Contains("ProfileInformation Button \"معلومات الملف الشخصي\"", home);
				// Restart keeps what the app has cached, so the chosen language still labels home
				// in the new app, and Do with no commands only renders it.
				phone.Restart();
				Assert.Contains("WelcomeLabel Label \"مرحباً\"", phone.Do());
			}
		}

		[Fact]
		public void PushesShowAsNotificationsCountOnTheBadgeAndTheBellListsThem()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				// Raising a complaint sends the first push. Tapping OK on the confirmation returns
				// home.
				phone.Do("tap NewComlaintReqst", "pick CategoryPicker 1", "pick PolicyNumber 1", "type Details Kept three weeks", "tap Submit");
				var home = phone.Do("tap OK");
				var store = phone.BackEnd.Store;
				Assert.Contains("[notification] Your complaint " + store.Complaints[0].No + " has been registered.", home);
				Assert.Contains("NotificationCountText Label \"1\"", home);
				// The back office resolves it: a second push.
				lock (store)
					store.SetStatus(store.Complaints[0], 4, Store.AgentName, "Resolved", null);
				home = phone.Do("");
				Assert.Contains("has been resolved.", home);
				Assert.Contains("NotificationCountText Label \"2\"", home);
				// The notification list puts the newest push first, at row 0.
				Assert.Contains("ListView_Notification ListView 2 rows\n   [0] Your complaint " + store.Complaints[0].No + " has been resolved.", phone.Do("tap NotificationSection"));
				// Closing the list clears the badge.
				Assert.DoesNotContain("NotificationCountText", phone.Do("tap Close"));
			}
		}

		[Fact]
		public void HomeWithNoMessageStoredShowsNoBadgeAndTheBellOpens()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				// Removing the cached message list before the restart makes home start with
				// nothing stored.
				BlobCache.LocalMachine.InvalidateObject<List<NotificationMessage>>("FCMMESSAGE");
				phone.Restart();
				// The guide opens on a 2 s timer.
				Thread.Sleep(2500);
				Assert.DoesNotContain("NotificationCountText", phone.Do("back"));
				Assert.StartsWith("NotificationPage", phone.Do("tap NotificationSection"));
			}
		}

		[Fact]
		public void APushTokenIsRegisteredFromHomeAndRemovedAtSignOut()
		{
			using (var phone = new Phone())
			{
				var ahmed = Seeded(phone, "ahmed@example.com");
				// A token cached before sign-in is registered with the server as home loads.
				BlobCache.UserAccount.InsertObject("FCM_TOKEN", new UserFCMRequest { token = "token-1" });
				phone.SignIn();
				Assert.Contains("token-1", ahmed.PushTokens);
				// The phone's token service stores a new token and asks home to register it.
				BlobCache.UserAccount.InsertObject("FCM_TOKEN", new UserFCMRequest { token = "token-2" });
				// Sending FCM_SUBSCRIBE to the running App asks home to register the newly cached
				// token. The empty command on the next line lets the screen run before the server
				// is checked.
				MessagingCenter.Send((App)Application.Current, "FCM_SUBSCRIBE");
				phone.Do("");
				Assert.Contains("token-2", ahmed.PushTokens);
				phone.Do("tap SideMenuButton", "tap SignOut");
				// Signing out removes the current token from the server's list.
				Assert.DoesNotContain("token-2", ahmed.PushTokens);
			}
		}

		[Fact]
		public void SignOutLogsOutAndARestartOpensTheSignInPage()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("sara@example.com");
				Assert.StartsWith("LoginPage", phone.Do("tap SideMenuButton", "tap SignOut"));
				var sara = Seeded(phone, "sara@example.com");
				// Each login record of this user must have its logout time set.
				Assert.All(phone.BackEnd.Store.Logins.Where(l => l.UserId == sara.Id), l => Assert.NotNull(l.Out));
				// The cached sign-in token is gone: Akavache raises KeyNotFoundException for a
				// missing key, and Wait rethrows it.
				Assert.Throws<KeyNotFoundException>(() => BlobCache.LocalMachine.GetObject<LoginResponse>("TOKEN").Wait());
				phone.Restart();
				// With no cached token, the restarted app opens on the sign-in page.
				Assert.StartsWith("LoginPage", phone.Do());
			}
		}
	}
}
