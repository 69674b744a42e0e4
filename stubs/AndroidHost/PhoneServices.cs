// Part of the Android host's stand-in: the phone's services that the app asks DependencyService
// for, as the Droid project gives them on a phone (IDevice_Droid, Locale_Android,
// DroidPrintService).
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using eServiceXamarinFrontEnd;
using eServiceXamarinFrontEnd.Resx;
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
}
