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

		public string SignIn(string user = "ahmed@example.com", string password = "Passw0rd!") =>
			Do("type Email " + user, "type Password " + password, "tap Login");

		public void Dispose()
		{
			screen.Dispose();
			BackEnd.Dispose();
		}
	}
}
