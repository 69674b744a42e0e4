// Stands in for the insurer's back end: its data (customers and policies, app users, complaints
// with their tracker history, notifications, reviews, uploads), kept in memory per started server;
// and for the push service: the pushes waiting for each device token.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace eServiceServer;

public class User
{
	public string Id = Guid.NewGuid().ToString(), UserName, Email, Mobile, OMobile, FirstName, LastName, CustomerId, PolicyNo,
		Nationality, City, CallTime, ContractAddress, PasswordHash, Otp, Code, Lang = "en";
	public bool IsCustomer, Confirmed, GetSms = true, GetEmail = true, GetPushUps = true;
	public DateTime JoinDate = DateTime.Now, OtpAt, CodeAt;
	public HashSet<string> PushTokens = new();
	// Registration is complete once a password has been set with the code that the OTP check gave.
	public bool Completed => PasswordHash != null;
}

public class Customer
{
	public string Nid, Name, Mobile, Email;
	public List<Policy> Policies = new();
}

public record Policy(int customerDataId, string contractno, string applicationno, string accountno, string branchcode, string productcode,
	string policyname, string complaintCategoryId, string issuedate, string startdate, string maturitydate, string lastduedate,
	string dateoflastpremium, string durationterm, double contributionamount, string paymentmode, double noofmonthspaid,
	float totalamountpaid, double cashvalue, string status, string policysubstatus, string registerattempt);

public record Category(string complaintCategoryId, string categoryName, string parentId);
public record Country(string Code, string Name, string[] Cities);
public record Question(string name, string[] options);

public class Complaint
{
	public int Id, SubCategoryId, Priority = 1, Status;
	public string No, CategoryId, CategoryName, Details, Regarding, OwnerId, Owner, CustomerId, PolicyNo, AssignedTo, StatusModifiedBy, Folder;
	public List<string> Files;
	public DateTime Created, Modified, StatusModified;
}

public class Tracker
{
	public int Id, ComplaintId, Status;
	public string Comments, Reasons, EscalatedBy, AgentName, Folder;
	public List<string> Files;
	public DateTime At;
}

public class Notification
{
	public int Id, ComplaintId, Status;
	public string UserId, ComplaintNo, Text;
	public DateTime At;
}

public class LoginTrack
{
	public int Id;
	public string UserId, Ip, Platform, Device;
	public DateTime In;
	public DateTime? Out;
}

public record Review(int Id, string UserId, string CustomerId, string Description, int Rating, List<ReviewOption> Options, DateTime At);
public record ReviewOption(string question, string answer);

public class Store
{
	public const string CareNumber = "8001240000", AgentName = "Customer Care";
	static readonly byte[] Key = Encoding.UTF8.GetBytes("eServiceServer stand-in token signing key");
	static readonly string[] Words = { "assigned", "assigned", "registered", "escalated", "resolved", "escalated", "closed", "reopened" };

	public readonly List<User> Users = new();
	public readonly List<Customer> Customers = new();
	public readonly List<Complaint> Complaints = new();
	public readonly List<Tracker> Trackers = new();
	public readonly List<Notification> Notifications = new();
	// The push service's part: the pushes waiting for each device token until the phone takes them.
	public readonly Dictionary<string, List<string>> Pushes = new();
	public readonly List<LoginTrack> Logins = new();
	public readonly List<Review> Reviews = new();
	public readonly Dictionary<string, byte[]> Uploads = new(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<string, string> otpLog = new(StringComparer.OrdinalIgnoreCase);
	int seq;

	public readonly List<Category> Categories = new() {
		new("1", "Policy", null), new("2", "Claim", null), new("3", "Other", null), new("9", "Suggestions", null),
		new("11", "Life Protection", "1"), new("12", "Savings Plan", "1"), new("13", "Education Plan", "1"), new("14", "Retirement Plan", "1") };

	public readonly List<Country> Countries = new() {
		new("SA", "Saudi Arabia", new[] { "Riyadh", "Jeddah", "Mecca", "Medina", "Dammam", "Khobar", "Dhahran", "Taif", "Tabuk", "Abha", "Buraydah", "Hail", "Jazan", "Najran", "Yanbu", "Jubail" }),
		new("AE", "United Arab Emirates", new[] { "Abu Dhabi", "Dubai", "Sharjah", "Ajman", "Al Ain", "Fujairah", "Ras Al Khaimah" }),
		new("KW", "Kuwait", new[] { "Kuwait City", "Hawalli", "Salmiya", "Jahra" }),
		new("BH", "Bahrain", new[] { "Manama", "Muharraq", "Riffa" }),
		new("QA", "Qatar", new[] { "Doha", "Al Rayyan", "Al Wakrah" }),
		new("OM", "Oman", new[] { "Muscat", "Salalah", "Sohar", "Nizwa" }),
		new("EG", "Egypt", new[] { "Cairo", "Alexandria", "Giza", "Luxor", "Aswan" }),
		new("JO", "Jordan", new[] { "Amman", "Irbid", "Zarqa", "Aqaba" }) };

	public readonly Question[] QuestionsEn = {
		new("How satisfied are you with our service?", new[] { "Very satisfied", "Satisfied", "Neutral", "Unsatisfied" }),
		new("How easy was it to use the app?", new[] { "Very easy", "Easy", "Difficult", "Very difficult" }),
		new("Would you recommend us to others?", new[] { "Yes", "Maybe", "No" }) };
	public readonly Question[] QuestionsAr = {
		new("ما مدى رضاك عن خدماتنا؟", new[] { "راضٍ جداً", "راضٍ", "محايد", "غير راضٍ" }),
		new("ما مدى سهولة استخدام التطبيق؟", new[] { "سهل جداً", "سهل", "صعب", "صعب جداً" }),
		new("هل تنصح الآخرين بنا؟", new[] { "نعم", "ربما", "لا" }) };

	public Store()
	{
		Customers.Add(new Customer { Nid = "1012345678", Name = "Ahmed Al-Salem", Mobile = "966501234567", Email = "ahmed@example.com",
			Policies = { MakePolicy("30010001", "11", new DateTime(2019, 3, 1), 20, 500), MakePolicy("30010002", "12", new DateTime(2021, 7, 15), 10, 750) } });
		Customers.Add(new Customer { Nid = "1023456789", Name = "Fatima Al-Harbi", Mobile = "966502345678", Email = "fatima@example.com",
			Policies = { MakePolicy("30020001", "13", new DateTime(2020, 1, 10), 15, 400) } });
		Customers.Add(new Customer { Nid = "1034567890", Name = "Khalid Al-Otaibi", Mobile = "966503456789", Email = "noreply@insurer.example",
			Policies = { MakePolicy("30030001", "14", new DateTime(2018, 9, 1), 25, 1000) } });
		Seed(new User { UserName = "ahmed@example.com", Email = "ahmed@example.com", Mobile = "966501234567", OMobile = "966551234567",
			FirstName = "Ahmed", LastName = "Al-Salem", CustomerId = "1012345678", PolicyNo = "30010001", IsCustomer = true,
			Nationality = "Saudi Arabia", City = "Riyadh", CallTime = "10:00 AM", ContractAddress = "King Fahd Road, Riyadh" });
		Seed(new User { UserName = "sara@example.com", Email = "sara@example.com", Mobile = "966504567890", FirstName = "Sara",
			LastName = "Al-Qahtani", Nationality = "Saudi Arabia", City = "Jeddah", CallTime = "04:30 PM" });
	}

	void Seed(User u)
	{
		u.Confirmed = true;
		u.PasswordHash = Hash(u, "Passw0rd!");
		Users.Add(u);
	}

	Policy MakePolicy(string contract, string sub, DateTime start, int years, double amount)
	{
		var paid = Math.Min(years * 12, (DateTime.Today.Year - start.Year) * 12 + DateTime.Today.Month - start.Month + 1);
		var name = Categories.First(c => c.complaintCategoryId == sub).categoryName;
		return new Policy(Next(), contract, "APP" + contract, "AC" + contract, "RUH01", "PRD" + sub, name, sub, Iso(start.AddDays(-10)),
			Iso(start), Iso(start.AddYears(years)), Iso(start.AddMonths(paid)), Iso(start.AddMonths(paid - 1)), years + " Years", amount,
			"Monthly", paid, (float)(paid * amount), Math.Round(paid * amount * 0.85, 2), "In Force", "Premium paying", "0");
	}

	public int Next() => ++seq;
	public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
	public static bool Eq(string a, string b) => a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	public static bool IsMobile(string m) => m != null && Regex.IsMatch(m, @"^[1-9]\d{10,11}$");
	public static bool IsEmail(string e) => e != null && Regex.IsMatch(e, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	public static bool IsNid(string n) => n != null && Regex.IsMatch(n, @"^\d{10}$");
	public static bool Placeholder(string e) => Eq(e, "noreply@insurer.example") || Eq(e, "noreply@insurerr.example");
	public static string Hash(User u, string password) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(u.Id + ":" + password)));

	// A user by user name, e-mail or mobile; only those who finished registering unless told otherwise.
	public User Find(string who, bool completedOnly = true) => who == null ? null :
		Users.FirstOrDefault(u => (u.Completed || !completedOnly) && (Eq(u.UserName, who) || Eq(u.Email, who) || u.Mobile == who));

	public Customer CustomerOf(string nid) => Customers.FirstOrDefault(c => c.Nid == nid);

	public JsonNode PolicyJson(Customer c, Policy p)
	{
		var n = JsonSerializer.SerializeToNode(p).AsObject();
		n["clientid"] = c.Nid;
		n["clientname"] = c.Name;
		n["mobilework"] = c.Mobile;
		n["emailId"] = c.Email;
		n["customercarenumber"] = CareNumber;
		n["message"] = null;
		return n;
	}

	// The SMS gateway: the OTP is "sent" by printing it.
	public void SendOtp(User u)
	{
		u.Otp = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
		u.OtpAt = DateTime.Now;
		foreach (var k in new[] { u.UserName, u.Email, u.Mobile })
			if (k != null)
				otpLog[k] = u.Otp;
		Console.WriteLine($"OTP for {u.UserName}: {u.Otp}");
	}

	public bool CheckOtp(User u, string otp) => u?.Otp != null && u.Otp == otp && DateTime.Now - u.OtpAt < TimeSpan.FromMinutes(10);

	public string NewCode(User u)
	{
		u.Otp = null;
		u.CodeAt = DateTime.Now;
		return u.Code = Convert.ToHexString(RandomNumberGenerator.GetBytes(12));
	}

	public bool CheckCode(User u, string code) => u?.Code != null && u.Code == code && DateTime.Now - u.CodeAt < TimeSpan.FromDays(1);

	/// <summary>The last OTP made for a user, looked up by user name, e-mail or mobile; null if none.</summary>
	public string LastOtp(string userNameOrMobile)
	{
		lock (this)
			return otpLog.GetValueOrDefault(userNameOrMobile);
	}

	// Bearer tokens carry the user name and expiry, signed with a fixed key, so they outlive a restart.
	public static string Token(string userName, DateTime expires)
	{
		var payload = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(userName + "|" + expires.Ticks));
		return payload + "." + Base64Url.EncodeToString(HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes(payload)));
	}

	public User UserOfToken(string token)
	{
		var parts = token?.Split('.');
		if (parts?.Length != 2 || !Base64Url.IsValid(parts[1]) || !CryptographicOperations.FixedTimeEquals(
			Base64Url.DecodeFromChars(parts[1]), HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes(parts[0]))))
			return null;
		var claims = Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[0]));
		var bar = claims.LastIndexOf('|');
		if (bar < 0 || !long.TryParse(claims[(bar + 1)..], out var ticks) || ticks < DateTime.Now.Ticks)
			return null;
		return Users.FirstOrDefault(u => u.Completed && u.UserName == claims[..bar]);
	}

	// Every status change leaves a tracker entry and a notification for the complaint's owner.
	public Tracker SetStatus(Complaint c, int status, string by, string comments, string reasons, string escalatedBy = null,
		string agent = null, string folder = null, List<string> files = null)
	{
		var now = DateTime.Now;
		c.Status = status;
		c.Modified = c.StatusModified = now;
		c.StatusModifiedBy = by;
		var t = new Tracker { Id = Next(), ComplaintId = c.Id, Status = status, At = now, Comments = comments, Reasons = reasons,
			EscalatedBy = escalatedBy, AgentName = agent, Folder = folder, Files = files };
		Trackers.Add(t);
		var text = $"Your {(c.CategoryId == "9" ? "suggestion" : "complaint")} {c.No} has been {Words[status]}.";
		Notifications.Add(new Notification { Id = Next(), UserId = c.OwnerId, ComplaintId = c.Id, ComplaintNo = c.No, Status = status, Text = text, At = now });
		var u = Users.First(x => x.Id == c.OwnerId);
		if (u.GetPushUps && u.PushTokens.Count > 0)
		{
			Console.WriteLine($"Push for {u.UserName} to {u.PushTokens.Count} device(s): {text}");
			foreach (var token in u.PushTokens)
				(Pushes.TryGetValue(token, out var waiting) ? waiting : Pushes[token] = new()).Add(text);
		}
		return t;
	}

	// Moves a complaint's dates, its tracker entries and its notifications back in time.
	public void ShiftBack(Complaint c, int days)
	{
		var d = TimeSpan.FromDays(days);
		c.Created -= d;
		c.Modified -= d;
		c.StatusModified -= d;
		foreach (var t in Trackers.Where(t => t.ComplaintId == c.Id))
			t.At -= d;
		foreach (var n in Notifications.Where(n => n.ComplaintId == c.Id))
			n.At -= d;
	}

	public string Keep(string folder, string fileName, byte[] data)
	{
		var name = Regex.Replace(Path.GetFileName(fileName ?? "").Trim('"'), @"[^\w.\- ]", "_");
		name = name.Trim('.', ' ') == "" ? "file" : name;
		Uploads[folder + "/" + name] = data;
		return name;
	}
}
