// Part of the Android host's stand-in: the phone's services that the app asks DependencyService
// for, as the Droid project gives them on a phone (IDevice_Droid, Locale_Android,
// DroidPrintService), and its push client (FCMMessagingService).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading;
using Akavache;
using eServiceXamarinFrontEnd;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using Newtonsoft.Json;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidHost.DeviceService))]
[assembly: Dependency(typeof(AndroidHost.LocaleService))]
[assembly: Dependency(typeof(AndroidHost.PrintService))]

namespace AndroidHost
{
	/// <summary>This machine's name stands for the phone's Android ID.</summary>
	public class DeviceService : IDevice
	{
		public string GetIdentifier() => Environment.MachineName;
	}

	/// <summary>Keeps the culture the app sets, and sets it on the thread, as Locale_Android does.</summary>
	public class LocaleService : ILocalize
	{
		CultureInfo localCultureInfo;

		public void SetLocale(CultureInfo ci)
		{
			Thread.CurrentThread.CurrentCulture = ci;
			Thread.CurrentThread.CurrentUICulture = ci;
			localCultureInfo = ci;
		}

		public CultureInfo GetLocalCultureInfo() => localCultureInfo;

		public CultureInfo GetCurrentCultureInfo() => Thread.CurrentThread.CurrentCulture;
	}

	/// <summary>
	/// The printer: writes the HTML of the web view to a file (in the folder that ESERVICE_PRINT_DIR
	/// names, else the temporary folder) and says where.
	/// </summary>
	public class PrintService : IPrintService
	{
		public static string LastPrinted { get; private set; }

		public void Print(WebView viewToPrint)
		{
			var folder = Environment.GetEnvironmentVariable("ESERVICE_PRINT_DIR") ?? Path.GetTempPath();
			Directory.CreateDirectory(folder);
			var file = Path.Combine(folder, "eservice-print-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".html");
			File.WriteAllText(file, (viewToPrint.Source as HtmlWebViewSource)?.Html ?? "");
			LastPrinted = file;
			Console.WriteLine("[printer] printed to " + file);
		}
	}

	/// <summary>
	/// The phone's push client, as FCMMessagingService: this phone's token given to the app at start
	/// (OnNewToken), and the pushes that the push service (the server's stand-in) keeps for it taken
	/// and received (OnMessageReceived).
	/// </summary>
	public static class PushClient
	{
		static readonly string Token = "phone-" + Environment.MachineName;
		static readonly HttpClient Http = new HttpClient();

		/// <summary>Keeps the token where HomeViewModel reads it and asks a shown home page to register it.</summary>
		public static void Start() => BlobCache.UserAccount.InsertObject("FCM_TOKEN", new UserFCMRequest { token = Token })
			.Subscribe(x => MessagingCenter.Send((App)Application.Current, "FCM_SUBSCRIBE"));

		/// <summary>The texts of the pushes waiting for this phone; none while the push service can't be reached.</summary>
		public static List<string> Fetch()
		{
			try { return JsonConvert.DeserializeObject<List<string>>(Http.GetStringAsync(PatternStrings.resturl + "/push/" + Token).Result); }
			catch (AggregateException) { return new List<string>(); }
		}

		/// <summary>Appends the message under FCMMESSAGE (its count the last one's plus one) and tells the app; on the UI loop.</summary>
		public static void Receive(string text) => BlobCache.LocalMachine.GetObject<List<NotificationMessage>>("FCMMESSAGE")
			.Catch<List<NotificationMessage>, KeyNotFoundException>(e => Observable.Return(new List<NotificationMessage>()))
			.Subscribe(list =>
			{
				list.Add(new NotificationMessage { message = text, msgCount = list.Count > 0 ? list[list.Count - 1].msgCount + 1 : 1 });
				BlobCache.LocalMachine.InsertObject("FCMMESSAGE", list).Subscribe();
				MessagingCenter.Send((App)Application.Current, "FCM");
			});
	}
}
