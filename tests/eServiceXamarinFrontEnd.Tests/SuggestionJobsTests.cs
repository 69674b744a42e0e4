/*
 * Runs a non-holder's suggestion jobs through the screen and checks the server store afterwards.
 * Most tests seed suggestions with Suggested, which writes straight into the store under its lock,
 * and then open the first one through Details. Status numbers carry meaning across the tests: 1
 * shows as Assigned, 2 as Initiated, 4 as Resolved, 6 as Closed and 7 as Re Opened. Today is
 * formatted as the app shows dates, so list, details and tracker lines can be matched exactly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using eServiceServer;
using eServiceXamarinFrontEnd.Constants;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>A non-holder's suggestion jobs through the screen: raise, list and search, details, close and reopen, print.</summary>
	public class SuggestionJobsTests
	{
		/// <summary>
		/// The day has no leading zero and the month and year are English, matching the app's date
		/// text.
		/// </summary>
		static readonly string Today = DateTime.Now.Day + ", " + DateTime.Now.ToString("MMMM yyyy", new CultureInfo("en"));

		/// <summary>A suggestion of the seeded non-holder put straight in the server's store, as its create endpoint does, then given a status by the back office.</summary>
		internal static Complaint Suggested(Phone phone, string details, int status = 2, string file = null)
		{
			var s = phone.BackEnd.Store;
			lock (s)
			{
				var u = s.Users.First(x => x.UserName == "sara@example.com");
				var c = new Complaint { Id = s.Complaints.Count + 1, CategoryId = "9", CategoryName = "Suggestions", Details = details, OwnerId = u.Id, Owner = u.UserName, Created = DateTime.Now };
				c.No = DateTime.Now.Year + c.Id.ToString("D6");
				if (file != null)
					c.Files = new List<string> { s.Keep(c.Folder = "folder" + c.Id, file, Encoding.UTF8.GetBytes("scan of " + file)) };
				s.Complaints.Add(c);
				// Every suggestion is first registered as 2 by its owner, which adds a tracker.
				// Any other status adds a second tracker from the customer care agent.
				s.SetStatus(c, 2, u.UserName, "Your suggestion has been registered.", null);
				if (status != 2)
					s.SetStatus(c, status, Store.AgentName, "Moved by customer care", null, null, Store.AgentName);
				return c;
			}
		}

		/// <summary>
		/// Signs in as the non-holder and opens row 0 of the status list; with one suggestion that
		/// is the seeded one.
		/// </summary>
		static string Details(Phone phone)
		{
			phone.SignIn("sara@example.com", "Passw0rd!");
			return phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
		}

		[Fact]
		public void RaiseSuggestionWithItsCategoryLockedThenTheConfirmationLeavesTheUserWhereHeGoes()
		{
			// The file goes under a folder named for the process id, so it does not clash with
			// other test processes.
			var path = Path.Combine(Path.GetTempPath(), "sugg-" + Environment.ProcessId, "branch-plan.pdf");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, "A sketch of the branch");
			using (var phone = new Phone())
			{
				phone.SignIn("sara@example.com", "Passw0rd!");
				// Whitespace-only details leave Submit disabled.
				var form = phone.Do("tap NewComlaintReqst", "type Details  ");
				Assert.StartsWith("NewComplaintRequestPage \"Suggestions\"", form);
				Assert.Contains("CategoryPicker Picker \"Suggestion Category\" [*0:Suggestions] [disabled]", form);
				Assert.DoesNotContain("PolicyNumber", form);
				Assert.Contains("Submit Button \"Submit\" [disabled]", form);
				// The variable names the file the upload picks. It is cleared in finally so later
				// tests do not pick it.
				Environment.SetEnvironmentVariable("ESERVICE_PICK_FILE", path);
				try { phone.Do("type Details Please open a branch in Abha.", "tap Upload"); }
				finally { Environment.SetEnvironmentVariable("ESERVICE_PICK_FILE", null); }

				var done = phone.Do("tap Submit");
				var submitted = DateTime.UtcNow;
				var c = phone.BackEnd.Store.Complaints.Single();
				Assert.Equal(("9", null, "Please open a branch in Abha.", "branch-plan.pdf"), (c.CategoryId, c.PolicyNo, c.Details, c.Files.Single()));
				foreach (var shown in new[] { "RegisteredLabel Label \"Your Suggestion has been registered\"", "ComplaintNumberLabel Label \"Suggestion Number\"",
					$"ComplaintNumber Button \"{c.No}\"", "TrackComplaintLabel Label \"Track your suggestion using this ID in the Suggestions Status tab\"" })
					Assert.Contains(shown, done);
				Assert.StartsWith("HomePage", phone.Do("tap OK"));
				// The confirmation's 15 s way home is off once the user has left it.
				phone.Do("tap StatusInformation");
				// Waits until 16 s after submission, past the confirmation's 15 s timer, to show
				// the timer no longer moves the user.
				var left = submitted.AddSeconds(16) - DateTime.UtcNow;
				if (left > TimeSpan.Zero)
					Thread.Sleep(left);
				Assert.StartsWith("SuggestionsListPage", phone.Do(""));
			}
		}

		[Fact]
		public void SuggestionsListShowsEachSuggestionAndSearchesByNumber()
		{
			using (var phone = new Phone())
			{
				var first = Suggested(phone, "Open on Saturdays");
				var second = Suggested(phone, "Add Arabic forms", 4);
				phone.SignIn("sara@example.com", "Passw0rd!");

				var list = phone.Do("tap StatusInformation");
				Assert.StartsWith("SuggestionsListPage \"Your Suggestions\"", list);
				// The list puts the newer suggestion at row 0.
				Assert.Contains($"[0] Suggestion Reference Number | {second.No} | Status: | Resolved | {Today} | Suggestion Category | Suggestions | Date of Suggestion | {Today}", list);
				Assert.Contains($"[1] Suggestion Reference Number | {first.No} | Status: | Initiated | {Today} | Suggestion Category | Suggestions | Date of Suggestion | {Today}", list);
				var found = phone.Do("type SearchString " + first.No.Substring(8));
				Assert.Contains("ListView_Complaints ListView 1 rows", found);
				Assert.Contains(first.No, found);
				Assert.Contains("NoRecords Label \"No records found\"", phone.Do("type SearchString 999"));
			}
		}

		[Fact]
		public void DetailsShowTheSuggestionItsTrackerAndOpenTheAttachment()
		{
			using (var phone = new Phone())
			{
				var details = "Please open a branch in Abha; the nearest one is three hours away and the queue there is long every week, even for a short visit.";
				var c = Suggested(phone, details, 1, "branch-plan.pdf");
				// The second attachment shows as #2 on the details page.
				ComplaintJobsTests.Attach(phone, c, "site-photo.jpg");

				var page = Details(phone);
				Assert.StartsWith("SuggestionsDetailsPage \"Your Suggestions\"", page);
				foreach (var shown in new[] { $"ComplaintRefNumber Label \"{c.No}\"", $"DateofComplaint Label \"{Today}\"", "Status Label \"Assigned\"",
					"ComplaintCategory Label \"Suggestions\"", $"ComplaintDetails Label \"{details}\"", "ReadMore Label \"Read more\" (tap)", "#1 Label \"branch-plan.pdf\" (tap)", "#2 Label \"site-photo.jpg\" (tap)",
					$"[0] Response on | {Today} | Agent | Customer Care | Moved by customer care", $"[1] Response on | {Today} | Agent | Your suggestion has been registered.",
					"Close Button \"Close\"" })
					Assert.Contains(shown, page);
				Assert.DoesNotContain("Escalate", page);
				Assert.DoesNotContain("Feedback", page);
				// Tapping ReadMore toggles the long details between "less" and "Read more".
				Assert.Contains("ReadMore Label \"less\"", phone.Do("tap ReadMore"));
				Assert.Contains("ReadMore Label \"Read more\"", phone.Do("tap ReadMore"));

				// Tapping the first attachment opens its server upload address, built from the
				// rest url, the suggestion's folder and the file name.
				Assert.Equal(new[] { PatternStrings.resturl + "/Upload/" + c.Folder + "/branch-plan.pdf" }, ComplaintJobsTests.Opened(phone, "tap #1"));
			}
		}

		[Fact]
		public void CloseAfterAYesThenReopen()
		{
			using (var phone = new Phone())
			{
				var c = Suggested(phone, "Open on Saturdays");
				Details(phone);

				Assert.StartsWith("ALERT \"Alert\" \"Are you sure you want to Close this suggestion?\"", phone.Do("tap Close"));
				Assert.StartsWith("SuggestionsDetailsPage", phone.Do("answer No"));
				Assert.Equal(2, c.Status);
				phone.Do("tap Close");
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(6, c.Status);

				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				Assert.Contains("Status Label \"Closed\"", page);
				Assert.Contains("Close Button \"Re-Open\"", page);
				// A closed suggestion's button becomes Re-Open, and confirming it sends 7.
				Assert.StartsWith("ALERT \"Alert\" \"Are you sure you want to Re-Open this suggestion?\"", phone.Do("tap Close"));
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(7, c.Status);
				page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				Assert.Contains("Status Label \"Re Opened\"", page);
				Assert.Contains("Close Button \"Close\"", page);
			}
		}

		[Fact]
		public void PrintWritesTheSuggestionAndItsTracker()
		{
			using (var phone = new Phone())
			{
				var c = Suggested(phone, "Forms <in Arabic> & English", 1);
				Details(phone);
				phone.Do("tap Print");

				// The printed HTML is read from the file the print service last wrote, then
				// deleted.
				var html = File.ReadAllText(AndroidHost.PrintService.LastPrinted);
				File.Delete(AndroidHost.PrintService.LastPrinted);
				foreach (var printed in new[] { c.No, "Sara", "Al-Qahtani", "sara@example.com", "Status: Assigned", "Suggestions",
					"Forms &lt;in Arabic&gt; &amp; English", "Your suggestion has been registered.", "Moved by customer care", "Customer Care" })
					Assert.Contains(printed, html);
			}
		}

		/// <summary>
		/// Status 4 (Resolved) offers Re-Open, as a closed suggestion does, and confirming sends 7.
		/// </summary>
		[Theory]
		[InlineData(4, "Re-Open", 7)]
		public void ResolvedCountsAsClosed(int status, string button, int sent)
		{
			using (var phone = new Phone())
			{
				var c = Suggested(phone, "Open on Saturdays", status);
				Assert.Contains($"Close Button \"{button}\"", Details(phone));
				phone.Do("tap Close");
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(sent, c.Status);
			}
		}

		[Fact]
		public void CloseRefusedByTheServerStaysOnTheSuggestion()
		{
			using (var phone = new Phone())
			{
				var c = Suggested(phone, "Open on Saturdays");
				Details(phone);
				// The back office closes the suggestion after its page has loaded, so the page
				// still offers Close.
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.SetStatus(c, 6, Store.AgentName, "Closed by customer care", null);

				phone.Do("tap Close");
				var page = phone.Do("answer Yes");
				Assert.StartsWith("SuggestionsDetailsPage", page);
				Assert.Contains("Close Button \"Close\"", page);
				// Only the registration and back-office trackers exist, so the refused close added
				// none.
				Assert.Equal(2, phone.BackEnd.Store.Trackers.Count);
			}
		}
	}
}
