// The Android host's stand-in: starts the app as MainActivity would on a phone, then shows the
// screen after every command read from standard input.
using System;
using Xamarin.Forms;

namespace AndroidHost
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Platform.Init();
			var screen = Platform.Loop.Invoke(() => new Screen(CreateApp()));
			Console.WriteLine(Screen.Help);
			Show(screen, "");
			for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
			{
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + line);
				Show(screen, line);
			}
		}

		static void Show(Screen screen, string command)
		{
			var said = screen.Execute(command);
			if (said != "")
				Console.WriteLine(said);
			Console.WriteLine(screen.Render() + "\n");
		}

		// As MainActivity's LoadApplication(new App()).
		static Application CreateApp() => new eServiceXamarinFrontEnd.App();
	}
}
