using System;
using AndroidHost;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>
	/// The app started as the host starts it, against a fresh server stand-in: commands as a user
	/// gives them on the host's screen, and what the screen then shows.
	/// </summary>
	public sealed class Phone : IDisposable
	{
		public readonly BackEnd BackEnd;
		Screen screen;

		public Phone(BackEnd backEnd = null)
		{
			BackEnd = backEnd ?? new BackEnd();
			Restart();
		}

		/// <summary>Closes the app and starts it again, keeping the server and what the app has cached.</summary>
		public void Restart()
		{
			screen?.Dispose();
			// As in a new process, the XAML texts follow the culture App sets, not one chosen before.
			typeof(Resx.TranslateExtension).GetField("ci", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			screen = Platform.Loop.Invoke(() => new Screen(new App()));
			Do("");
		}

		/// <summary>Runs the commands one by one (failing on any error the screen reports), then gives the screen.</summary>
		public string Do(params string[] commands)
		{
			foreach (var command in commands)
			{
				var said = screen.Execute(command);
				if (said != "")
					throw new InvalidOperationException(command + ": " + said + "\n" + screen.Render());
			}
			return screen.Render();
		}

		/// <summary>Signs in and closes the user guide as a user would (back): gives the home screen, or the sign-in page with its message.</summary>
		public string SignIn(string user = "ahmed@example.com", string password = "Passw0rd!")
		{
			var shown = Do("type Email " + user, "type Password " + password, "tap Login");
			// Home comes once the sign-in is through (a refused one leaves its message), then the guide on a 2 s timer.
			for (var end = DateTime.UtcNow.AddSeconds(10); (shown.StartsWith("HomePage") || shown.Contains("Status Label \"\"")) && DateTime.UtcNow < end; shown = Do(""))
				System.Threading.Thread.Sleep(100);
			return shown.StartsWith("UserGuide") ? Do("back") : shown;
		}

		public void Dispose()
		{
			screen.Dispose();
			BackEnd.Dispose();
		}
	}
}
