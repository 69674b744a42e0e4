// Stands in for the insurer's back end: the REST endpoints the app calls (accounts, OTP, policies,
// complaints, notifications, settings, reviews, cities), plus one back-office endpoint and the push
// service's one (a device takes its waiting pushes).
using System.Text.Json;
using Microsoft.AspNetCore.StaticFiles;

namespace eServiceServer;

// One request: form (url-encoded or multipart), route and query values by case-insensitive key,
// with empty values read as absent; the body when it is not a form; the first uploaded file.
public record Req(HttpContext Http, IFormCollection Form, string Body, User U, string FileName, byte[] File)
{
	public string this[string key]
	{
		get
		{
			string v = Form != null && Form.TryGetValue(key, out var f) ? f.ToString()
				: Http.Request.RouteValues.TryGetValue(key, out var r) ? r?.ToString() : Http.Request.Query[key].ToString();
			return string.IsNullOrEmpty(v) ? null : v;
		}
	}
}

public record ReviewIn(string Description, int Rating, string CustomerId, List<ReviewOption> options);

public static class Endpoints
{
	static readonly object Empty = new { };
	static IResult Ok(object o) => Results.Json(o);
	static IResult Fail(int code, string message) => Results.Json(new { Message = message }, statusCode: code);
	static IResult Bad(string field, string message) => Bad(new Dictionary<string, string[]> { [field] = new[] { message } });
	static IResult Bad(Dictionary<string, string[]> modelState) =>
		Results.Json(new { Message = "The request is invalid.", ModelState = modelState }, statusCode: 400);

	static object Profile(User u) => new {
		id = u.Id, userName = u.UserName, email = u.Email, firstName = u.FirstName, lastName = u.LastName, customerId = u.CustomerId,
		policyNo = u.PolicyNo, mobileNo = u.Mobile, oMobileNo = u.OMobile, nationality = u.Nationality, city = u.City,
		callTime = u.CallTime, contractAddress = u.ContractAddress, isCustomer = u.IsCustomer, emailConfirmed = u.Confirmed,
		phoneNumberConfirmed = u.Confirmed, twoFactorEnabled = false, lockoutEnabled = false, accessFailedCount = 0, level = 0,
		joinDate = Store.Iso(u.JoinDate), roles = Array.Empty<string>(), claims = Array.Empty<string>(), logins = Array.Empty<string>() };

	static object ComplaintJson(Complaint c) => new {
		complaintId = c.Id, complaintCategoryId = c.CategoryId, complaintSubCategoryId = c.SubCategoryId, complaintNo = c.No,
		attachementfolder = c.Folder, complaintDetails = c.Details, owner = c.Owner, customerID = c.CustomerId, policyNo = c.PolicyNo,
		priority = c.Priority, status = c.Status, assignedTo = c.AssignedTo, statusModifiedDate = Store.Iso(c.StatusModified),
		statusModifiedBy = c.StatusModifiedBy, createdDate = Store.Iso(c.Created), modifiedDate = Store.Iso(c.Modified),
		complaintRegarding = c.Regarding, categoryname = c.CategoryName, filelist = c.Files, extensionData = (object)null };

	static object TrackerJson(Tracker t) => new {
		complainttrackerId = t.Id, complaintId = t.ComplaintId, laststatus = t.Status, substatus = "0",
		lastStatusChangedon = Store.Iso(t.At), assignid = (string)null, agentname = t.AgentName, comments = t.Comments,
		reasons = t.Reasons, filelist = t.Files, escalatedBy = t.EscalatedBy, staffId = (string)null, attachementfolder = t.Folder };

	public static void Map(WebApplication app, Store s)
	{
		// Every handler runs under the store's lock. Anonymous ones never look at the Authorization header.
		void Route(string verb, string path, Func<Req, IResult> handler, bool anonymous = false) =>
			app.MapMethods(path, new[] { verb }, async (HttpContext c) =>
			{
				var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
				var body = form == null ? await new StreamReader(c.Request.Body).ReadToEndAsync() : null;
				var file = form?.Files.GetFile("File") ?? form?.Files.FirstOrDefault();
				byte[] data = null;
				if (file != null)
				{
					using var ms = new MemoryStream();
					await file.CopyToAsync(ms);
					data = ms.ToArray();
				}
				var auth = c.Request.Headers.Authorization.ToString();
				lock (s)
				{
					var user = anonymous ? null : s.UserOfToken(auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : null);
					if (!anonymous && user == null)
						return Fail(401, "Authorization has been denied for this request.");
					return handler(new Req(c, form, body, user, file?.FileName, data));
				}
			});
		void Get(string path, Func<Req, IResult> h, bool anonymous = false) => Route("GET", path, h, anonymous);
		void Post(string path, Func<Req, IResult> h, bool anonymous = false) => Route("POST", path, h, anonymous);

		Complaint Own(Req r) => s.Complaints.FirstOrDefault(c => c.Id.ToString() == r["ComplaintId"] && c.OwnerId == r.U.Id);

		// ---- Sign-in ----
		Post("/token", r =>
		{
			if (r["grant_type"] != "password")
				return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
			var u = s.Find(r["username"]);
			if (u == null || u.PasswordHash != Store.Hash(u, r["password"] ?? ""))
				return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
			return Ok(new { access_token = Store.Token(u.UserName, DateTime.Now.AddDays(365)), token_type = "bearer", expires_in = 365 * 86400,
				userName = u.UserName });
		}, true);

		Post("/api/accounts/login", r => s.Find(r["Username"]) is User u ? Ok(new { userName = u.UserName, role = "Customer" })
			: Fail(404, "No user was found with this user name, e-mail or mobile number."), true);

		// ---- Registration, OTP and passwords ----
		Get("/api/customerfields/customersearch/{nid}/{key}", r =>
		{
			string nid = r["nid"], key = r["key"];
			bool nidOk = Store.IsNid(nid), keyOk = Store.IsMobile(key) || Store.IsEmail(key);
			var c = s.CustomerOf(nid);
			var code = !nidOk ? (keyOk ? "invalidnat" : "invalidnatormoboremail") : !keyOk ? "invalidmoboremail"
				: c == null ? "customernotfound" : s.Users.Any(u => u.Completed && u.CustomerId == nid) ? "alreadyregistered"
				: key.Contains('@') ? (Store.Eq(c.Email, key) ? null : "invalidnatormoboremail")
				: c.Mobile == key ? null : "mobilematcherror";
			if (code == "mobilematcherror")
				return Bad(new Dictionary<string, string[]> { ["message"] = new[] { code }, ["customercarenumber"] = new[] { Store.CareNumber } });
			return code != null ? Bad("message", code) : Ok(c.Policies.Select(p => s.PolicyJson(c, p)));
		}, true);

		IResult Register(Req r, string email, string nid, string policyNo)
		{
			var mobile = r["MobileNo"];
			if (email != null && !Store.IsEmail(email))
				return Bad("Email", "Email is not a valid e-mail address.");
			if (!Store.IsMobile(mobile))
				return Bad("MobileNo", "The mobile number must have 11 or 12 digits and not start with 0.");
			if (email != null && s.Users.Any(u => u.Completed && (Store.Eq(u.Email, email) || Store.Eq(u.UserName, email))))
				return Bad("Email", $"Email '{email}' is already taken.");
			if (s.Users.Any(u => u.Completed && (u.Mobile == mobile || u.UserName == mobile)))
				return Bad("MobileNo", "The mobile number is already registered.");
			var name = email ?? mobile;
			// A pending registration with the same identity is replaced.
			s.Users.RemoveAll(u => !u.Completed && (Store.Eq(u.UserName, name) || Store.Eq(u.Email, email) || u.Mobile == mobile || (nid != null && u.CustomerId == nid)));
			var user = new User { UserName = name, Email = email, Mobile = mobile, OMobile = r["OMobileNo"], FirstName = r["FirstName"],
				LastName = r["LastName"], CustomerId = nid, PolicyNo = policyNo, IsCustomer = nid != null, Nationality = r["Nationality"],
				City = r["City"], CallTime = r["CallTime"] };
			s.Users.Add(user);
			s.SendOtp(user);
			return Ok(Profile(user));
		}

		Post("/api/accounts/policyholder", r =>
		{
			var c = s.CustomerOf(r["CustomerId"]);
			if (c == null)
				return Bad("CustomerId", "No customer was found with this national ID.");
			if (!c.Policies.Any(p => p.contractno == r["PolicyNo"]))
				return Bad("PolicyNo", "The policy number does not belong to this customer.");
			if (s.Users.Any(u => u.Completed && u.CustomerId == c.Nid))
				return Bad("CustomerId", "This customer is already registered.");
			if (r["MobileNo"] != c.Mobile)
				return Bad("MobileNo", $"The mobile number does not match our records. Please call {Store.CareNumber}.");
			return Register(r, Store.Placeholder(r["Email"]) ? null : r["Email"], c.Nid, r["PolicyNo"]);
		}, true);

		Post("/api/accounts/nonpolicyholder", r => r["Email"] == null ? Bad("Email", "The Email field is required.") : Register(r, r["Email"], null, null), true);

		Post("/api/otp/otpverification", r =>
		{
			var u = s.Find(r["Username"], false) ?? s.Find(r["Email"], false) ?? s.Find(r["mobileno"], false);
			if (!s.CheckOtp(u, r["OTP"]) || r["CustomerId"] != u.CustomerId)
				return Fail(400, "Invalid OTP");
			u.OMobile = r["OMobileNo"] ?? u.OMobile;
			u.Nationality = r["Nationality"] ?? u.Nationality;
			u.City = r["City"] ?? u.City;
			u.CallTime = r["CallTime"] ?? u.CallTime;
			u.FirstName = r["FirstName"] ?? u.FirstName;
			u.LastName = r["LastName"] ?? u.LastName;
			u.Confirmed = true;
			return Ok(new { email = u.Email, mobileno = u.Mobile, code = s.NewCode(u), username = u.UserName, firstName = u.FirstName,
				lastName = u.LastName, oMobileNo = u.OMobile, nationality = u.Nationality, city = u.City, callTime = u.CallTime,
				isCustomer = u.IsCustomer, emailConfirmed = true, message = (string)null });
		}, true);

		Post("/api/otp/verification", r =>
		{
			var u = s.Find(r["Email"], false) ?? s.Find(r["mobileno"], false);
			if (!s.CheckOtp(u, r["OTP"]))
				return Fail(400, "Invalid OTP");
			u.Confirmed = true;
			return Ok(new { Email = u.Email ?? u.UserName, mobileno = u.Mobile, code = s.NewCode(u), message = (string)null });
		}, true);

		Post("/api/accounts/Resend", r =>
		{
			var u = s.Find(r["MobileNo"], false);
			if (u?.Otp == null)
				return Bad("MobileNo", "There is no code waiting for this user.");
			s.SendOtp(u);
			return Ok(Empty);
		}, true);

		IResult CheckPassword(string password, string confirm, string field) =>
			password == null || password.Length < 6 ? Bad(field, $"The {field} must be at least 6 characters long.")
			: password != confirm ? Bad("ConfirmPassword", $"The {field} and confirmation password do not match.") : null;

		Post("/api/accounts/SetPassword", r =>
		{
			var u = s.Find(r["Email"], false);
			if (!s.CheckCode(u, r["Code"]))
				return Bad("Code", "Invalid token.");
			if (CheckPassword(r["Password"], r["ConfirmPassword"], "Password") is IResult bad)
				return bad;
			u.PasswordHash = Store.Hash(u, r["Password"]);
			u.Code = null;
			u.Confirmed = true;
			return Ok(Empty);
		}, true);

		Post("/api/accounts/ForgotPasswordweb", r =>
		{
			var u = s.Find(r["Email"]);
			if (u == null)
				return Fail(404, "No user was found with this e-mail or mobile number.");
			if (r["Email"].Contains('@'))
			{
				// The e-mail gateway: the reset link's code is printed; SetPassword(Email, Code) finishes it.
				Console.WriteLine($"Password reset code for {u.UserName}: {s.NewCode(u)}");
				return Ok(new { referrer = "Web", email = u.Email, mobileno = u.Mobile, message = "sent", errormessage = (string)null });
			}
			s.SendOtp(u);
			return Ok(new { referrer = "Mobile", email = u.Email ?? u.UserName, mobileno = u.Mobile, message = "sent", errormessage = (string)null });
		}, true);

		Post("/api/accounts/ChangePassword", r =>
		{
			if (r.U.PasswordHash != Store.Hash(r.U, r["OldPassword"] ?? ""))
				return Bad("OldPassword", "Incorrect password.");
			if (CheckPassword(r["NewPassword"], r["ConfirmPassword"], "NewPassword") is IResult bad)
				return bad;
			r.U.PasswordHash = Store.Hash(r.U, r["NewPassword"]);
			return Ok(Empty);
		});

		// ---- Profile ----
		Get("/api/accounts/currentuserinfo/{platform}/{deviceid}", r =>
		{
			if (!s.Logins.Any(l => l.UserId == r.U.Id && l.Platform == r["platform"] && l.Device == r["deviceid"] && l.Out == null))
				s.Logins.Add(new LoginTrack { Id = s.Next(), UserId = r.U.Id, Platform = r["platform"], Device = r["deviceid"],
					Ip = r.Http.Connection.RemoteIpAddress?.ToString(), In = DateTime.Now });
			return Ok(Profile(r.U));
		});

		Get("/api/accounts/logout/{platform}/{deviceid}", r =>
		{
			var l = s.Logins.LastOrDefault(l => l.UserId == r.U.Id && l.Platform == r["platform"] && l.Device == r["deviceid"] && l.Out == null);
			if (l == null)
				s.Logins.Add(l = new LoginTrack { Id = s.Next(), UserId = r.U.Id, Platform = r["platform"], Device = r["deviceid"],
					Ip = r.Http.Connection.RemoteIpAddress?.ToString(), In = DateTime.Now });
			l.Out = DateTime.Now;
			return Ok(new { loginTrackId = l.Id, userId = l.UserId, ipAddress = l.Ip, platForm = l.Platform, macid = l.Device,
				loggedIn = Store.Iso(l.In), loggedOut = Store.Iso(l.Out.Value), extensionData = (object)null });
		});

		// Checks and applies e-mail, mobile and address (an absent value keeps the old one; a placeholder
		// e-mail means none) and writes e-mail and mobile through to the customer's policy records.
		IResult Contact(Req r, bool emailRequired)
		{
			var u = r.U;
			var email = r["Email"] == null ? u.Email : Store.Placeholder(r["Email"]) ? null : r["Email"];
			var mobile = r["Mobileno"] ?? u.Mobile;
			if (email == null ? emailRequired : !Store.IsEmail(email))
				return Bad("Email", "The Email field is not a valid e-mail address.");
			if (!Store.IsMobile(mobile))
				return Bad("Mobileno", "The mobile number must have 11 or 12 digits and not start with 0.");
			if (email != null && s.Users.Any(x => x != u && x.Completed && (Store.Eq(x.Email, email) || Store.Eq(x.UserName, email))))
				return Bad("Email", $"Email '{email}' is already taken.");
			if (s.Users.Any(x => x != u && x.Completed && (x.Mobile == mobile || x.UserName == mobile)))
				return Bad("Mobileno", "The mobile number is already registered.");
			u.Email = email;
			u.Mobile = mobile;
			u.ContractAddress = r["ContractAddress"] ?? u.ContractAddress;
			if (s.CustomerOf(u.CustomerId) is Customer c)
			{
				c.Email = email ?? "noreply@insurer.example";
				c.Mobile = mobile;
			}
			return null;
		}

		Post("/api/accounts/UpdateCustomer", r => Contact(r, false) ?? Ok(Profile(r.U)));

		Post("/api/accounts/NonPolicyprofile", r =>
		{
			if (r.U.CustomerId != null)
				return Bad("", "This profile belongs to a policy holder.");
			if (Contact(r, true) is IResult bad)
				return bad;
			r.U.FirstName = r["FirstName"] ?? r.U.FirstName;
			r.U.LastName = r["LastName"] ?? r.U.LastName;
			r.U.CallTime = r["CallTime"] ?? r.U.CallTime;
			r.U.OMobile = r["OMobileNo"] ?? r.U.OMobile;
			return Ok(Profile(r.U));
		});

		Get("/api/customerfields/currentcustomerdata", r => s.CustomerOf(r.U.CustomerId) is Customer c
			? Ok(c.Policies.Select(p => s.PolicyJson(c, p)))
			: Ok(new[] { new { clientid = (string)null, message = "notpolicyholder", emailId = r.U.Email, mobilework = r.U.Mobile } }));

		// ---- Settings, push tokens, notifications ----
		Get("/api/customerfields/usernotificationsdata", r => Ok(new { userName = r.U.UserName, getSms = r.U.GetSms, getEmail = r.U.GetEmail,
			getPushUps = r.U.GetPushUps, notifyLanguage = r.U.Lang }));

		Post("/api/customerfields/updateusernotifications", r =>
		{
			var flags = new bool[3];
			var names = new[] { "GetSms", "GetEmail", "GetPushUps" };
			for (var i = 0; i < 3; i++)
				if (!bool.TryParse(r[names[i]], out flags[i]))
					return Bad(names[i], $"The {names[i]} field must be True or False.");
			if (r["NotifyLanguage"] is not ("en" or "ar"))
				return Bad("NotifyLanguage", "The NotifyLanguage field must be en or ar.");
			(r.U.GetSms, r.U.GetEmail, r.U.GetPushUps, r.U.Lang) = (flags[0], flags[1], flags[2], r["NotifyLanguage"]);
			return Ok(Empty);
		});

		// The user is the token's; the userid sent along is not needed.
		IResult PushToken(Req r, bool add)
		{
			if (r["token"] == null)
				return Bad("token", "The token field is required.");
			_ = add ? r.U.PushTokens.Add(r["token"]) : r.U.PushTokens.Remove(r["token"]);
			return Ok(Empty);
		}
		Post("/api/complaints/registerforpushnotification", r => PushToken(r, true));
		Post("/api/complaints/deletepushnotificationtoken", r => PushToken(r, false));

		// The push service (not the app's back end): a device takes the pushes waiting for its token.
		Get("/push/{token}", r => Ok(s.Pushes.Remove(r["token"], out var waiting) ? waiting : new List<string>()), true);

		// The app sends the time of the call as afterDate, so it would filter everything out: it is not used.
		Get("/api/complaints/getusernotifications", r => Ok(s.Notifications.Where(n => n.UserId == r.U.Id)
			.OrderByDescending(n => n.At).ThenByDescending(n => n.Id).Take(50)
			.Select(n => new { complaintNo = n.ComplaintNo, pushupMessageText = n.Text, id = n.Id, complaint = (object)null, isRead = false,
				addedOn = Store.Iso(n.At), actionId = n.Status })));

		// ---- Complaints ----
		// Without a policy only suggestions can be raised, so a non-holder gets Suggestions alone.
		Get("/api/complaintcategories/maincategories", r =>
			Ok(s.Categories.Where(c => c.parentId == null && (r.U.CustomerId != null || c.complaintCategoryId == "9"))));

		Post("/api/complaints/create", r =>
		{
			var cat = s.Categories.FirstOrDefault(c => c.parentId == null && c.complaintCategoryId == r["ComplaintCategoryId"]);
			if (cat == null)
				return Bad("ComplaintCategoryId", "Unknown complaint category.");
			var customer = s.CustomerOf(r.U.CustomerId);
			if (customer == null && cat.complaintCategoryId != "9")
				return Bad("ComplaintCategoryId", "Without a policy only suggestions can be sent.");
			var policyNo = customer == null ? null : r["PolicyNo"];
			if (customer != null && (policyNo == null ? cat.categoryName != "Other" : !customer.Policies.Any(p => p.contractno == policyNo)))
				return Bad("PolicyNo", "Choose one of your policies.");
			if (r["ComplaintDetails"] == null)
				return Bad("ComplaintDetails", "The ComplaintDetails field is required.");
			var c = new Complaint { Id = s.Complaints.Count + 1, CategoryId = cat.complaintCategoryId, CategoryName = cat.categoryName,
				SubCategoryId = int.TryParse(r["ComplaintSubCategoryId"], out var sub) ? sub : 0, Details = r["ComplaintDetails"], Regarding = r["complaintRegarding"],
				OwnerId = r.U.Id, Owner = r.U.UserName, CustomerId = r.U.CustomerId, PolicyNo = policyNo, Created = DateTime.Now };
			c.No = $"{c.Created:yyyy}{c.Id:D6}";
			if (r.File != null)
			{
				c.Folder = Guid.NewGuid().ToString("N");
				c.Files = new List<string> { s.Keep(c.Folder, r.FileName, r.File) };
			}
			s.Complaints.Add(c);
			s.SetStatus(c, 2, r.U.UserName, $"Your {(c.CategoryId == "9" ? "suggestion" : "complaint")} has been registered.", null);
			return Ok(ComplaintJson(c));
		});

		Get("/api/complaints/currentusercomplaints", r => Ok(s.Complaints.Where(c => c.OwnerId == r.U.Id)
			.OrderByDescending(c => c.Created).ThenByDescending(c => c.Id).Take(100).Select(ComplaintJson)));

		Get("/api/complaints/complainttrackernew/{ComplaintId}", r => Own(r) is Complaint c
			? Ok(s.Trackers.Where(t => t.ComplaintId == c.Id).OrderBy(t => t.At).ThenBy(t => t.Id).Select(TrackerJson))
			: Fail(404, "Complaint not found."));

		// Customer changes: escalate (3) when not escalated or finished, close (6) unless closed, reopen (7) when resolved or closed.
		Post("/api/complaints/escalatecomplaintcustomer", r =>
		{
			if (Own(r) is not Complaint c)
				return Fail(404, "Complaint not found.");
			var to = int.TryParse(r["Laststatus"], out var n) ? n : -1;
			if (!(to == 3 && c.Status is 0 or 1 or 2 or 7 || to == 6 && c.Status != 6 || to == 7 && c.Status is 4 or 6))
				return Bad("Laststatus", "This change of status is not allowed.");
			var t = s.SetStatus(c, to, r.U.UserName, r["Comments"], r["Reasons"], to == 3 ? r.U.UserName : null);
			return Ok(new { complainttrackerId = t.Id.ToString(), complaintId = c.Id.ToString(), reasons = t.Reasons, laststatus = to.ToString(),
				substatus = "0", lastStatusChangedon = Store.Iso(t.At), comments = t.Comments, extensionData = (string)null });
		});

		Post("/api/complaints/Reopencomplaintwithupload", r =>
		{
			if (Own(r) is not Complaint c)
				return Fail(404, "Complaint not found.");
			if (r["Laststatus"] is not (null or "7") || c.Status is not (4 or 6))
				return Bad("Laststatus", "Only a resolved or closed complaint can be reopened.");
			string folder = null;
			List<string> files = null;
			if (r.File != null)
				files = new List<string> { s.Keep(folder = Guid.NewGuid().ToString("N"), r.FileName, r.File) };
			var t = s.SetStatus(c, 7, r.U.UserName, r["Comments"], r["Reasons"], null, null, folder, files);
			return Ok(new { complainttrackerId = t.Id, complaintId = c.Id, laststatus = 7, substatus = 0, lastStatusChangedon = Store.Iso(t.At),
				lastStatuschangedBy = r.U.UserName, comments = t.Comments, reasons = t.Reasons, attachementfolder = folder,
				assignedTo = c.AssignedTo, extensionData = (string)null });
		});

		Get("/Upload/{folder}/{file}", r => s.Uploads.TryGetValue(r["folder"] + "/" + r["file"], out var data)
			? Results.File(data, new FileExtensionContentTypeProvider().TryGetContentType(r["file"], out var type) ? type : "application/octet-stream")
			: Fail(404, "File not found."), true);

		// The insurer's staff: set a complaint's status (0..7) as an agent would, with an optional
		// comment, and optionally move its dates daysAgo days back (the app lets escalate after 4 days).
		Post("/backoffice/complaints/{ComplaintId}/status/{status}", r =>
		{
			var c = s.Complaints.FirstOrDefault(c => c.Id.ToString() == r["ComplaintId"]);
			if (c == null)
				return Fail(404, "Complaint not found.");
			if (!int.TryParse(r["status"], out var to) || to is < 0 or > 7)
				return Bad("status", "The status must be 0 to 7.");
			if (to != c.Status)
			{
				c.AssignedTo = Store.AgentName;
				s.SetStatus(c, to, Store.AgentName, r["comments"] ?? "Updated by customer care.", null, null, Store.AgentName);
			}
			if (int.TryParse(r["daysAgo"], out var days) && days > 0)
				s.ShiftBack(c, days);
			return Ok(ComplaintJson(c));
		}, true);

		// ---- Reviews, countries and cities ----
		Get("/api/reviews/getCreateReview", r => Ok(new { questions = bool.TryParse(r["isArabic"], out var ar) && ar ? s.QuestionsAr : s.QuestionsEn }));

		Post("/api/reviews/createReview", r =>
		{
			ReviewIn rev;
			try { rev = JsonSerializer.Deserialize<ReviewIn>(r.Body, JsonSerializerOptions.Web); }
			catch (JsonException) { rev = null; }
			if (rev == null || rev.Rating is < 1 or > 5)
				return Bad("Rating", "The rating must be from 1 to 5.");
			var review = new Review(s.Next(), r.U.Id, r.U.CustomerId, rev.Description, rev.Rating, rev.options ?? new(), DateTime.Now);
			s.Reviews.Add(review);
			return Ok(new { reviewId = review.Id.ToString(), customerId = review.CustomerId, complaintId = 0, description = review.Description,
				session_access_token = (string)null, createdDate = (int)new DateTimeOffset(review.At).ToUnixTimeSeconds(), rating = review.Rating,
				options = review.Options.Select((o, i) => new { reviewOptionId = (i + 1).ToString(), reviewId = review.Id.ToString(), o.question, o.answer }) });
		});

		Get("/api/city/country", r => Ok(s.Countries.Select(c => new { countryCode = c.Code, countryName = c.Name, extensionData = (string)null })), true);

		Get("/api/city/City/{country}/{prefix?}", r => Ok(s.Countries.Where(c => Store.Eq(c.Code, r["country"]) || Store.Eq(c.Name, r["country"]))
			.SelectMany(c => c.Cities).Where(x => x.StartsWith(r["prefix"] ?? "", StringComparison.OrdinalIgnoreCase)).Select(x => new { cityname = x })), true);
	}
}
