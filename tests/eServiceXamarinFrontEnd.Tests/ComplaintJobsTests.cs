/*
 * Raises, lists, filters, opens and prints a holder's complaints through the screen, and holds the
 * helpers the other complaint tests share. Filed writes a complaint straight into the server's
 * store with its registration tracker row and, for another status, an agent row; Attach keeps one
 * more file; TempFile and Picked put a file on disk and have the app's picker return it for one
 * command; Opened reports the links a command opened. Tests read the store back to check what the
 * app sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using eServiceServer;
using eServiceXamarinFrontEnd.Constants;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>A policy holder's complaint jobs through the screen: raise with an attachment, confirmation, list and search, filter, details, print.</summary>
	public class ComplaintJobsTests
	{
		static readonly string Today = DateTime.Now.Day + ", " + DateTime.Now.ToString("MMMM yyyy", new CultureInfo("en"));

		/// <summary>A complaint of the seeded holder put straight in the server's store, as its create endpoint does, then given a status by the back office.</summary>
		internal static Complaint Filed(Phone phone, string categoryId, string details, int status = 2, string file = null)
		{
			var s = phone.BackEnd.Store;
			// The build runs under the store's lock so the id, taken from the complaint count, and
			// the Add cannot interleave with the server's own writes.
			lock (s)
			{
				var u = s.Users.First(x => x.UserName == "ahmed@example.com");
				// Id is count + 1, so ids run 1, 2, 3 in filing order; the category name comes
				// from the store's list and the policy is always 30010001.
				var c = new Complaint { Id = s.Complaints.Count + 1, CategoryId = categoryId, CategoryName = s.Categories.First(x => x.complaintCategoryId == categoryId).categoryName,
					Details = details, OwnerId = u.Id, Owner = u.UserName, CustomerId = u.CustomerId, PolicyNo = "30010001", Created = DateTime.Now };
				// The number is the year then the id padded to six digits, so id 3 ends in 000003;
				// the list search types the part after the first six characters.
				c.No = DateTime.Now.Year + c.Id.ToString("D6");
				if (file != null)
					c.Files = new List<string> { s.Keep(c.Folder = "folder" + c.Id, file, Encoding.UTF8.GetBytes("scan of " + file)) };
				s.Complaints.Add(c);
				s.SetStatus(c, 2, u.UserName, "Your complaint has been registered.", null);
				if (status != 2)
					s.SetStatus(c, status, Store.AgentName, "Moved by customer care", null, null, Store.AgentName);
				return c;
			}
		}

		/// <summary>One more file with the complaint, as the server keeps it.</summary>
		internal static void Attach(Phone phone, Complaint c, string file)
		{
			lock (phone.BackEnd.Store)
				c.Files.Add(phone.BackEnd.Store.Keep(c.Folder, file, Encoding.UTF8.GetBytes("scan of " + file)));
		}

		/// <summary>The links the phone opens on the commands.</summary>
		internal static string[] Opened(Phone phone, params string[] commands)
		{
			// Counting OpenedUris first and skipping that many afterwards returns only the links
			// these commands opened.
			var before = AndroidHost.Platform.OpenedUris.Count;
			phone.Do(commands);
			return AndroidHost.Platform.OpenedUris.Skip(before).Select(u => u.ToString()).ToArray();
		}

		internal static string Picked(Phone phone, string path, string command)
		{
			Environment.SetEnvironmentVariable("ESERVICE_PICK_FILE", path);
			// The path reaches the picker through an environment variable for this one command;
			// finally clears it even if Do throws, so later picks get no file.
			try { return phone.Do(command); }
			finally { Environment.SetEnvironmentVariable("ESERVICE_PICK_FILE", null); }
		}

		internal static string TempFile(string name, int size)
		{
			// Files go in a folder per process, filled with size bytes of 'a' for the size checks.
			var path = Path.Combine(Path.GetTempPath(), "cmp1-" + Environment.ProcessId, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Enumerable.Repeat((byte)'a', size).ToArray());
			return path;
		}

		[Fact]
		public void RaiseComplaintWithAttachmentShowsItsNumberThenGoesHome()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				var form = phone.Do("tap NewComlaintReqst", "pick CategoryPicker 1", "pick PolicyNumber 1", "type Details The garage has kept my car for three weeks.");
				Assert.Contains("CategoryPicker Picker \"Complaint Category\" [0:Policy | *1:Claim | 2:Other | 3:Suggestions]", form);
				// Claim and the second policy are picked, and that policy's subcategory fills a
				// disabled picker.
				Assert.Contains("SubCategoryPicker Picker \"Policy Category\" [*0:Savings Plan] [disabled]", form);
				Picked(phone, TempFile("bumper.png", 2000), "tap Upload");

				var done = phone.Do("tap Submit");
				var c = phone.BackEnd.Store.Complaints.Single();
				Assert.StartsWith("ComplaintRegistered", done);
				Assert.Contains("ComplaintNumber Button \"" + c.No + "\"", done);
				// The store shows what was sent: category 2, the second policy 30010002 and its
				// subcategory 12.
				Assert.Equal(("2", "30010002", 12, "The garage has kept my car for three weeks."), (c.CategoryId, c.PolicyNo, c.SubCategoryId, c.Details));
				Assert.Equal(2000, phone.BackEnd.Store.Uploads[c.Folder + "/bumper.png"].Length);
				Assert.StartsWith("HomePage", phone.Do("tap OK"));
			}
		}

		[Fact]
		public void ComplaintsListShowsEachComplaintAndSearchesByNumber()
		{
			using (var phone = new Phone())
			{
				var claim = Filed(phone, "2", "Claim unpaid");
				var policy = Filed(phone, "1", "Wrong premium", 4);
				phone.SignIn();

				var list = phone.Do("tap StatusInformation");
				Assert.StartsWith("ComplaintsListPage \"Your Complaints\"", list);
				// Row 0 is the policy complaint filed second, so the newest comes first.
				Assert.Contains($"[0] Complaint Reference Number | {policy.No} | Status: | Resolved | {Today} | Complaint Category | Policy | Date of Complaint | {Today}", list);
				Assert.Contains($"[1] Complaint Reference Number | {claim.No} | Status: | Initiated | {Today} | Complaint Category | Claim | Date of Complaint | {Today}", list);
				// Typing the number past its first six characters finds only the claim; 999 then
				// matches none.
				var found = phone.Do("type SearchString " + claim.No.Substring(6));
				Assert.Contains("ListView_Complaints ListView 1 rows", found);
				Assert.Contains(claim.No, found);
				Assert.Contains("NoRecords Label \"No records found\"", phone.Do("type SearchString 999"));
			}
		}

		[Fact]
		public void FilterPopupKeepsTheChosenStatus()
		{
			using (var phone = new Phone())
			{
				var initiated = Filed(phone, "2", "Claim unpaid");
				var escalated = Filed(phone, "3", "Rude staff", 3);
				phone.SignIn();
				phone.Do("tap StatusInformation");

				Assert.StartsWith("FilterSelectionPage", phone.Do("tap FilterSection"));
				// The popup narrows the list to one status; Reopened finds none here, and All
				// brings both back.
				var shown = phone.Do("tap EscalatedStack");
				Assert.Contains("ListView_Complaints ListView 1 rows", shown);
				Assert.Contains(escalated.No + " | Status: | Escalated", shown);
				Assert.Contains("NoRecords Label \"No records found\"", phone.Do("tap FilterSection", "tap ReopenedStack"));
				shown = phone.Do("tap FilterSection", "tap AllStack");
				Assert.Contains("ListView_Complaints ListView 2 rows", shown);
				Assert.Contains(initiated.No, shown);
			}
		}

		[Fact]
		public void DetailsShowTheComplaintItsTrackerAndOpenTheAttachment()
		{
			using (var phone = new Phone())
			{
				// Longer than 120 characters, so the details get a Read more link that toggles to
				// Read less.
				var details = "My claim was refused although the policy covers my son; I sent every paper the claims desk asked for and heard nothing since.";
				var c = Filed(phone, "2", details, 1, "refusal-letter.pdf");
				Attach(phone, c, "hospital-bill.pdf");
				phone.SignIn();

				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				Assert.StartsWith("ComplaintDetailsPage", page);
				foreach (var shown in new[] { $"ComplaintRefNumber Label \"{c.No}\"", $"DateofComplaint Label \"{Today}\"", "Status Label \"Assigned\"",
					"ComplaintCategory Label \"Claim\"", $"ComplaintDetails Label \"{details}\"", "ReadMore Label \"Read more\" (tap)", "#1 Label \"refusal-letter.pdf\" (tap)", "#2 Label \"hospital-bill.pdf\" (tap)",
					$"[0] 2 | {Today} | Your complaint has been registered.", $"[1] 1 | {Today} | Moved by customer care" })
					Assert.Contains(shown, page);
				Assert.Contains("ReadMore Label \"Read less\"", phone.Do("tap ReadMore"));
				Assert.Contains("ReadMore Label \"Read more\"", phone.Do("tap ReadMore"));

				Assert.Equal(new[] { PatternStrings.resturl + "/Upload/" + c.Folder + "/hospital-bill.pdf" }, Opened(phone, "tap #2"));
			}
		}

		[Fact]
		public void PrintWritesTheComplaintAndItsTracker()
		{
			using (var phone = new Phone())
			{
				// The <, > and & in the details must come out escaped in the printed HTML.
				var c = Filed(phone, "1", "Premium taken twice <in May> & June", 1);
				phone.SignIn();
				phone.Do("tap StatusInformation", "tap ListView_Complaints 0", "tap Print");

				// The print service keeps the path of the last printed file, which the test reads
				// and removes.
				var html = File.ReadAllText(AndroidHost.PrintService.LastPrinted);
				File.Delete(AndroidHost.PrintService.LastPrinted);
				foreach (var printed in new[] { c.No, "Ahmed", "Al-Salem", "ahmed@example.com", "AC30010001", "Status: Assigned",
					"Premium taken twice &lt;in May&gt; &amp; June", "Your complaint has been registered.", "Moved by customer care", "Customer Care" })
					Assert.Contains(printed, html);
			}
		}

		/// <summary>
		/// 1048577 bytes, one over 1 MB (1048576), is refused; exactly 1048576 with an upper-case
		/// .PDF is taken, so the limit is inclusive and the extension check ignores case.
		/// </summary>
		[Theory]
		[InlineData("letter.docx", 10, "File format is not supported.")]
		[InlineData("scan.pdf", 1048577, "File size cannot be greater than 1 MB.")]
		[InlineData("scan.PDF", 1048576, null)]
		public void UploadTakesOnlyListedFormatsUpToOneMegabyte(string name, int size, string alert)
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				phone.Do("tap NewComlaintReqst", "pick CategoryPicker 0", "pick PolicyNumber 0", "type Details Premium taken twice");
				var shown = Picked(phone, TempFile(name, size), "tap Upload");
				if (alert != null)
				{
					Assert.StartsWith($"ALERT \"Error\" \"{alert}\"", shown);
					phone.Do("answer OK");
				}
				Assert.StartsWith("ComplaintRegistered", phone.Do("tap Submit"));
				// Files is set on the stored complaint only when the upload was accepted.
				Assert.Equal(alert == null, phone.BackEnd.Store.Complaints.Single().Files != null);
				phone.Do("tap OK");
			}
		}

		[Fact]
		public void OtherNeedsNoSubCategoryAndSendsWhatItIsRegarding()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				// Other (index 2) hides the subcategory picker and asks what it is regarding;
				// details of only spaces keep Submit disabled even once a policy is picked.
				var form = phone.Do("tap NewComlaintReqst", "pick CategoryPicker 2", "type SuggestionRegarding Branch staff", "type Details  ");
				Assert.Contains("SuggestionRegarding Entry \"Branch staff\"", form);
				Assert.DoesNotContain("SubCategoryPicker", form);
				Assert.Contains("Submit Button \"Submit\" [disabled]", phone.Do("pick PolicyNumber 0"));
				Assert.StartsWith("ComplaintRegistered", phone.Do("type Details Staff at the Riyadh branch were rude.", "tap Submit"));
				var c = phone.BackEnd.Store.Complaints.Single();
				// Other is sent as category 3, with the typed text stored as Regarding.
				Assert.Equal(("3", "Branch staff"), (c.CategoryId, c.Regarding));
				phone.Do("tap OK");
			}
		}

		[Fact]
		public void RefusedComplaintSaysErrorSavingAndStaysOnTheForm()
		{
			using (var phone = new Phone())
			{
				phone.SignIn();
				phone.Do("tap NewComlaintReqst", "pick CategoryPicker 1", "pick PolicyNumber 1", "type Details Claim unpaid");
				// The chosen policy is removed from the customer's record after the form is
				// filled, so the server refuses the complaint.
				lock (phone.BackEnd.Store)
					phone.BackEnd.Store.Customers[0].Policies.RemoveAll(p => p.contractno == "30010002");

				Assert.StartsWith("ALERT \"Error\" \"Error Saving complaint!\"", phone.Do("tap Submit"));
				Assert.StartsWith("NewComplaintRequestPage", phone.Do("answer OK"));
				Assert.Empty(phone.BackEnd.Store.Complaints);
			}
		}

		/// <summary>
		/// 120 characters show no Read more and 121 do; the attachment image appears only when a
		/// file was filed with the complaint.
		/// </summary>
		[Theory]
		[InlineData(120, null)]
		[InlineData(121, "note.txt")]
		public void ReadMoreOnlyPastOneHundredTwentyCharactersAttachmentsOnlyWhenFiled(int length, string file)
		{
			using (var phone = new Phone())
			{
				Filed(phone, "2", new string('x', length), 2, file);
				phone.SignIn();
				var page = phone.Do("tap StatusInformation", "tap ListView_Complaints 0");
				Assert.Equal(length > 120, page.Contains("ReadMore Label"));
				Assert.Equal(file != null, page.Contains("Image attachment.png"));
			}
		}
	}
}
