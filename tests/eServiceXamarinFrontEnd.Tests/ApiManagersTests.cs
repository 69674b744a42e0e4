/*
 * Checks the API layer with no screen: UserManager, ComplaintsManager and ReviewManager are built
 * on one RestService after the Android host platform is set up and the locale set to English. The
 * test signs in through SignIn, gives the token to the UserManager, and then files, lists, tracks
 * and escalates a complaint through ComplaintsManager, whose calls rely on that token. The server
 * is started per test by BackEnd, which also points the base URL at its port.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Api;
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
			// The ReviewManager is built on the same RestService, as App does, but not kept.
			new ReviewManager(rest);
		}

		// As LoginViewModel: prelogin, and only a "Customer" goes on to /token under the name prelogin gave.
		async Task<LoginResponse> SignIn(string name, string password)
		{
			var prelogin = await users.PreloginUser(new UserPreLoginRequest { Username = name });
			// Only a Customer role goes on to /token; any other role yields an empty
			// LoginResponse.
			if (prelogin.role != "Customer")
				return new LoginResponse();
			// The password is sent with the user name prelogin returned, not the name typed, so
			// signing in by email works.
			return await users.Login(new User { username = prelogin.userName, password = password });
		}

		[Fact]
		public async Task ComplaintWithAttachmentIsListedTrackedAndEscalated()
		{
			using (new BackEnd())
			{
				users.setToken((await SignIn("ahmed@example.com", "Passw0rd!")).access_token);
				var policy = (await users.GetUserPolicyInformation())[0];
				var category = (await complaints.GetComplaintCategoryList()).Single(c => c.categoryName == "Policy");
				// A real temporary file with a unique name is attached and deleted once
				// CreateComplaint has returned.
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
				// A new complaint lists with status 2 and a single tracker row of that status;
				// escalating moves both to 3, and the newest tracker row carries the reason and
				// comments sent.
				Assert.Equal(2, listed.status);
				Assert.Equal(Path.GetFileName(file), listed.filelist.Single());
				Assert.Equal(2, (await complaints.GetComplaintTrackerStatus(listed.complaintId.ToString())).Single().laststatus);

				// As ComplaintEscalateViewModel: the comments, the reason picked, status "3".
				var escalate = new EscalateComplaintRequest { ComplaintId = listed.complaintId.ToString(), Comments = "No answer for a week",
					Reasons = "Agent has not responded", Laststatus = "3" };
				Assert.Equal("3", (await complaints.EscalateComplaint(escalate)).laststatus);
				// Single requires the list to hold only this one complaint.
				Assert.Equal(3, (await complaints.GetComplaintList()).Single().status);
				var last = (await complaints.GetComplaintTrackerStatus(listed.complaintId.ToString())).Last();
				Assert.Equal((3, "Agent has not responded", "No answer for a week"), (last.laststatus, last.reasons, last.comments));
			}
		}
	}
}
