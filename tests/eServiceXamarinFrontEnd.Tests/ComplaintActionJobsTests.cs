/*
 * Covers what a signed-in holder does with an existing complaint: escalate, reply, close, reopen,
 * the escalated and reopened lists and details, and feedback. Complaints are not raised through
 * the screen: Filed reuses ComplaintJobsTests.Filed to write one into the server's store and then
 * dates it back with ShiftBack, and Last reads a complaint's newest tracker row. Store changes
 * made from the test are taken under lock on the store object, since the server answers the
 * phone's requests at the same time. Expected dates use Today, built in English to match the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using eServiceServer;
using eServiceXamarinFrontEnd.Constants;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>A policy holder's complaint actions through the screen: escalate, reply, close and reopen, the escalated and reopened lists and details, feedback.</summary>
	public class ComplaintActionJobsTests
	{
		/// <summary>
		/// Day without a leading zero, a comma, then month name and year in English: the 7th gives
		/// "7, " followed by the month and year.
		/// </summary>
		static readonly string Today = DateTime.Now.Day + ", " + DateTime.Now.ToString("MMMM yyyy", new CultureInfo("en"));

		/// <summary>A complaint filed (as ComplaintJobsTests does), dated back by the back office so many days.</summary>
		static Complaint Filed(Phone phone, int status, int daysAgo = 0, string file = null)
		{
			var c = ComplaintJobsTests.Filed(phone, "2", "The garage has kept my car for three weeks.", status, file);
			// ShiftBack dates the complaint back by daysAgo; the four-day escalation rule is
			// checked against those dates.
			lock (phone.BackEnd.Store)
				phone.BackEnd.Store.ShiftBack(c, daysAgo);
			return c;
		}

		static Tracker Last(Phone phone, Complaint c)
		{
			// Last with a predicate takes the final matching row in Trackers order, the latest
			// added for that complaint.
			lock (phone.BackEnd.Store)
				return phone.BackEnd.Store.Trackers.Last(t => t.ComplaintId == c.Id);
		}

		/// <summary>
		/// With no choice the first reason stays selected, as the selected image beside #1 shows;
		/// tapping gridOption#2 picks the second. Either way the complaint and its new tracker row
		/// take status 3 with the typed comments.
		/// </summary>
		[Theory]
		[InlineData(null, "Agent has not responded")]
		[InlineData("tap gridOption#2", "Unsatisfied with the solution")]
		public void EscalateSendsTheChosenReasonAndGoesHome(string choice, string reason)
		{
			using (var phone = new Phone())
			{
				var c = Filed(phone, 1, 5);
				phone.SignIn();
				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Escalate");
				Assert.StartsWith("ComplaintEscalatePage \"Escalate\"", page);
				Assert.Contains("imgSelected Image radioption_selected105x105.png\n  #1 Label \"Agent has not responded\"", page);
				if (choice != null)
					phone.Do(choice);
				Assert.StartsWith("HomePage", phone.Do("type EscalateComments The garage still has my car.", "tap Escalate"));
				var t = Last(phone, c);
				Assert.Equal((3, 3, "The garage still has my car.", reason), (c.Status, t.Status, t.Comments, t.Reasons));
			}
		}

		/// <summary>
		/// Filed 3 days ago and assigned (1) shows Escalate disabled; 5 days ago but already
		/// escalated (3) is disabled too; 5 days ago and resolved (4) shows no Escalate button at
		/// all.
		/// </summary>
		[Theory]
		[InlineData(3, 1, "Escalate Button \"Escalate\" [disabled]")]
		[InlineData(5, 3, "Escalate Button \"Escalate\" [disabled]")]
		[InlineData(5, 4, null)]
		public void EscalateOnlyAfterFourDaysWhileOpen(int daysAgo, int status, string shown)
		{
			using (var phone = new Phone())
			{
				Filed(phone, status, daysAgo);
				phone.SignIn();
				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				if (shown == null)
					Assert.DoesNotContain("Escalate Button", page);
				else
					Assert.Contains(shown, page);
			}
		}

		[Fact]
		public void ReplyToResolvedComplaintReopensItWithTheAttachment()
		{
			using (var phone = new Phone())
			{
				var c = Filed(phone, 4);
				phone.SignIn();
				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Reply", "type ReplySubject Car returned damaged");
				// The subject alone leaves Reply disabled; the comments are needed as well.
				Assert.Contains("Reply Button \"Reply\" [disabled]", page);
				ComplaintJobsTests.Picked(phone, ComplaintJobsTests.TempFile("bumper.pdf", 3000), "tap Upload");
				Assert.StartsWith("HomePage", phone.Do("type ReplyComments The bumper was scratched.", "tap Reply"));

				var t = Last(phone, c);
				// A reply to a resolved (4) complaint reopens it as 7; the tracker row keeps the
				// subject in Comments and the text in Reasons, and the 3000-byte file is kept
				// under the row's folder.
				Assert.Equal((7, 7, "Car returned damaged", "The bumper was scratched."), (c.Status, t.Status, t.Comments, t.Reasons));
				Assert.Equal(3000, phone.BackEnd.Store.Uploads[t.Folder + "/" + t.Files.Single()].Length);
			}
		}

		/// <summary>
		/// A .docx, and a pdf of 1048577 bytes, one over 1 MB, are each refused with an Error
		/// alert; after OK the reply still goes, with no files on its tracker row.
		/// </summary>
		[Theory]
		[InlineData("letter.docx", 10, "File format is not supported.")]
		[InlineData("bumper.pdf", 1048577, "File size cannot be greater than 1 MB.")]
		public void ReplyTellsARefusedFileAndGoesWithoutIt(string name, int size, string alert)
		{
			using (var phone = new Phone())
			{
				var c = Filed(phone, 4);
				phone.SignIn();
				phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Reply", "type ReplySubject Car returned damaged", "type ReplyComments The bumper was scratched.");
				Assert.StartsWith($"ALERT \"Error\" \"{alert}\"", ComplaintJobsTests.Picked(phone, ComplaintJobsTests.TempFile(name, size), "tap Upload"));
				Assert.StartsWith("HomePage", phone.Do("answer OK", "tap Reply"));
				Assert.Equal((7, null), (c.Status, Last(phone, c).Files));
			}
		}

		[Fact]
		public void CloseThenReopenFromTheDetails()
		{
			using (var phone = new Phone())
			{
				var c = Filed(phone, 1);
				phone.SignIn();
				phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				Assert.StartsWith("ALERT \"Alert\" \"Are you sure you want to Close this complaint?\" -> answer \"Yes\" | \"No\"", phone.Do("tap Close"));
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				// Yes closes the complaint as 6; its details then show Closed, a third tracker row
				// of status 6 dated today, and the button turned into Re-Open, which moves it to
				// 7.
				Assert.Equal(6, c.Status);

				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				foreach (var shown in new[] { "Status Label \"Closed\"", "ListView_ComplaintsTracker ListView 3 rows", $"[2] 6 | {Today}", "Close Button \"Re-Open\"" })
					Assert.Contains(shown, page);
				Assert.DoesNotContain("Escalate Button", page);
				Assert.StartsWith("ALERT \"Alert\" \"Are you sure you want to Re-Open this complaint?\"", phone.Do("tap Close"));
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(7, c.Status);
			}
		}

		[Fact]
		public void CloseAnsweredNoOrRefusedStaysOnTheDetails()
		{
			using (var phone = new Phone())
			{
				var c = Filed(phone, 1);
				phone.SignIn();
				phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Close");
				// No leaves the details page up and adds no tracker row.
				Assert.StartsWith("ComplaintDetailsPage", phone.Do("answer No"));
				Assert.Equal((1, 1), (c.Status, Last(phone, c).Status));

				// Closed meanwhile by the back office: the server refuses a second close.
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.SetStatus(c, 6, Store.AgentName, "Closed by customer care", null);
				Assert.StartsWith("ComplaintDetailsPage", phone.Do("tap Close", "answer Yes"));
				// The newest tracker row is still the back office's, so the refused close added
				// none.
				Assert.Equal("Closed by customer care", Last(phone, c).Comments);
			}
		}

		[Fact]
		public void EscalatedListAndDetailsWithTheReversedTrackerThenClose()
		{
			using (var phone = new Phone())
			{
				// An assigned complaint is filed first so the escalated list must leave it out and
				// show one row.
				Filed(phone, 1);
				// Escalated two days back, with one file at filing and a second attached
				// afterwards.
				var c = Filed(phone, 3, 2, "garage-letter.pdf");
				ComplaintJobsTests.Attach(phone, c, "invoice.pdf");
				phone.SignIn();

				var list = phone.Do("tap EscalateComplaint");
				Assert.StartsWith("EscalatedComplaintListPage \"Escalated Complaints\"", list);
				Assert.Contains($"ListView_Escalated_Complaints ListView 1 rows\n   [0] Complaint Reference Number | {c.No} | Escalation Date | {c.Modified.Day}, ", list);
				var page = phone.Do("tap ListView_Escalated_Complaints 0");
				// The escalated details list the tracker newest first: [0] is the agent's move and
				// [1] the registration.
				foreach (var shown in new[] { $"ComplaintRefNumber Label \"{c.No}\"", "Status Label \"Escalated\"", "#1 Label \"garage-letter.pdf\" (tap)", "#2 Label \"invoice.pdf\" (tap)",
					"[0] Response on | " + c.Modified.Day + ", ", "| Agent | Customer Care | Moved by customer care", "[1] Response on", "| Agent | Your complaint has been registered.", "Close Button \"Close\"" })
					Assert.Contains(shown, page);
				// The second attachment opens as the server base URL, /Upload/, the complaint's
				// folder and the file name.
				Assert.Equal(new[] { PatternStrings.resturl + "/Upload/" + c.Folder + "/invoice.pdf" }, ComplaintJobsTests.Opened(phone, "tap #2"));

				Assert.StartsWith("ALERT \"Alert\" \"Are you sure you want to Close this complaint?\"", phone.Do("tap Close"));
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(6, c.Status);
				Assert.Contains("NoRecords Label \"No records found\"", phone.Do("tap EscalateComplaint"));
			}
		}

		[Fact]
		public void ReopenedListAndDetailsWithTheReplyAttachmentFeedbackAndClose()
		{
			using (var phone = new Phone())
			{
				// An escalated complaint that the reopened list must leave out.
				Filed(phone, 3);
				var c = Filed(phone, 4, 0, "damage-report.pdf");
				ComplaintJobsTests.Attach(phone, c, "bumper-photo.jpg");
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.SetStatus(c, 7, "ahmed@example.com", "Car returned damaged", "The bumper was scratched.", null, null, "reply1", new List<string> { "bumper.jpg" });
				phone.SignIn();

				var list = phone.Do("tap ReOpenComplaint");
				Assert.StartsWith("ReOpenedComplaintsListPage \"Re-opened Complaints\"", list);
				Assert.Contains($"ListView_Reopened_Complaints ListView 1 rows\n   [0] Complaint Reference Number | {c.No} | Re-open Date | {Today} | Status: | Re Opened", list);
				var page = phone.Do("tap ListView_Reopened_Complaints 0");
				// The newest row [0] shows the reply's subject and file; Escalate is disabled
				// because the complaint is not four days old, and Feedback is offered.
				foreach (var shown in new[] { $"ComplaintRefNumber Label \"{c.No}\"", $"DateofReopening Label \"{Today}\"", "ListView_ComplaintsTracker ListView 3 rows",
					$"[0] Response on | {Today} | Agent | Car returned damaged | bumper.jpg", "[2] Response on", "Feedback Button \"Feedback\"", "Escalate Button \"Escalate\" [disabled]", "Close Button \"Close\"" })
					Assert.Contains(shown, page);
				Assert.Equal(new[] { PatternStrings.resturl + "/Upload/" + c.Folder + "/damage-report.pdf" }, ComplaintJobsTests.Opened(phone, "tap #1"));
				Assert.StartsWith("ReviewPage \"Feedback\" page 1/3", phone.Do("tap Feedback"));

				// Back from the review to the details before closing.
				phone.Do("back", "tap Close");
				Assert.StartsWith("HomePage", phone.Do("answer Yes"));
				Assert.Equal(6, c.Status);
			}
		}

		[Fact]
		public void ReopenedDetailsEscalateAfterFourDays()
		{
			using (var phone = new Phone())
			{
				// Reopened five days back, so Escalate is enabled; tapping it with no reason
				// chosen sends the first one.
				var c = Filed(phone, 7, 5);
				phone.SignIn();
				Assert.StartsWith("ComplaintEscalatePage", phone.Do("tap ReOpenComplaint", "tap ListView_Reopened_Complaints 0", "tap Escalate"));
				Assert.StartsWith("HomePage", phone.Do("tap Escalate"));
				Assert.Equal((3, "Agent has not responded"), (c.Status, Last(phone, c).Reasons));
			}
		}

		/// <summary>A second complaint's details opened offline: no crash, no tracker rows of the first, and a Close that fails stays there.</summary>
		[Theory]
		[InlineData("ahmed@example.com", 1, "StatusInformation", "ListView_Complaints", "ComplaintDetailsPage")]
		[InlineData("ahmed@example.com", 3, "EscalateComplaint", "ListView_Escalated_Complaints", "EscalatedComplaintDetailsPage")]
		[InlineData("ahmed@example.com", 7, "ReOpenComplaint", "ListView_Reopened_Complaints", "ReOpenedComplaintDetailsPage")]
		[InlineData("sara@example.com", 2, "StatusInformation", "ListView_Complaints", "SuggestionsDetailsPage")]
		public void DetailsOpenedOfflineShowNoOtherComplaintsTracker(string user, int status, string list, string rows, string details)
		{
			using (var phone = new Phone())
			{
				for (var i = 0; i < 2; i++)
					if (status == 2) SuggestionJobsTests.Suggested(phone, "Open on Saturdays"); else Filed(phone, status);
				phone.SignIn(user);
				// Row 0 is opened while the server is up so its tracker rows are loaded, and only
				// then is the server stopped.
				Assert.Contains("has been registered.", phone.Do("tap " + list, $"tap {rows} 0"));
				phone.Do("back");
				phone.BackEnd.Dispose();
				var page = phone.Do($"tap {rows} 1");
				Assert.StartsWith(details, page);
				Assert.DoesNotContain("has been registered.", page);
				// Row 1 opened offline must show none of row 0's rows, and a Close that cannot
				// reach the server leaves the details page up.
				Assert.StartsWith(details, phone.Do("tap Close", "answer Yes"));
			}
		}

		[Theory]
		[InlineData(4, "StatusInformation", "ListView_Complaints")]
		[InlineData(7, "ReOpenComplaint", "ListView_Reopened_Complaints")]
		public void FeedbackQuestionsFollowTheLanguage(int status, string list, string rows)
		{
			using (var phone = new Phone())
			{
				Filed(phone, status);
				phone.SignIn();
				Assert.Contains("How satisfied are you with our service?", phone.Do("tap " + list, $"tap {rows} 0", "tap Feedback"));
				// Three backs return from the review through the details and list to the home
				// page, where the language is switched to Arabic.
				phone.Do("back", "back", "back", "tap SideMenuButton", "tap Language", "answer Arabic");
				Assert.Contains("ما مدى رضاك عن خدماتنا؟", phone.Do("tap " + list, $"tap {rows} 0", "tap Feedback"));
			}
		}

		[Fact]
		public void FeedbackAnswersEachQuestionNeedsARatingThenGoesHome()
		{
			using (var phone = new Phone())
			{
				Filed(phone, 4);
				phone.SignIn();
				phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Feedback");
				// Each tapped option answers the question shown and moves to the next page; the
				// three answers are checked in order at the end.
				Assert.Contains("- Label \"How easy was it to use the app?\"", phone.Do("tap gridOption#2"));
				var last = phone.Do("tap gridOption", "tap gridOption#3");
				Assert.StartsWith("ReviewPage \"Feedback\" page 3/3", last);
				Assert.Contains("- Label \"Overall rating\"\n#4 Rating 0/5\n#5 Button \"Submit\"", last);
				// Submitting with the rating still 0/5 alerts and stores no review.
				Assert.StartsWith("ALERT \"Alert\" \"Please give a rating before submitting.\"", phone.Do("tap #5"));
				Assert.Empty(phone.BackEnd.Store.Reviews);

				// pick #4 4 sets four stars; the review is stored with rating 4 under the holder's
				// customer ID.
				Assert.StartsWith("ALERT \"\" \"Thank you for your feedback.\"", phone.Do("answer OK", "pick #4 4", "tap #5"));
				Assert.StartsWith("HomePage", phone.Do("answer OK"));
				var r = phone.BackEnd.Store.Reviews.Single();
				Assert.Equal((4, "1012345678"), (r.Rating, r.CustomerId));
				Assert.Equal(new[] { "Satisfied", "Very easy", "No" }, r.Options.Select(o => o.answer));
			}
		}
	}
}
