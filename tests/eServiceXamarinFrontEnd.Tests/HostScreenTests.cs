using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AndroidHost;
using Xamarin.Forms;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>The rules of the host's screen that the app's jobs rest on, shown on a small app of its own.</summary>
	public class HostScreenTests
	{
		class First : ContentPage
		{
			readonly Entry Name = new Entry { Placeholder = "Name" };
			readonly Button Go = new Button { Text = "Go" };
			public string Log = "";

			public First()
			{
				Go.Command = new Command(async () =>
				{
					if (await DisplayAlert("Sure?", "Go as " + Name.Text, "Yes", "No"))
						await Navigation.PushAsync(new ContentPage { Title = "Second", Content = new Label { Text = await new HttpClient().GetStringAsync(Url) } });
				});
				Content = new StackLayout { Children = { Name, Go } };
				Appearing += (s, e) => Log += "appearing;";
				Disappearing += (s, e) => Log += "disappearing;";
			}
		}

		static string Url;

		[Fact]
		public void PagesAppearAlertsAreAnsweredAndSlowResponsesAreWaitedFor()
		{
			var server = new HttpListener();
			Url = "http://127.0.0.1:" + new Random().Next(20000, 60000) + "/";
			server.Prefixes.Add(Url);
			server.Start();
			Task.Run(async () =>
			{
				var context = await server.GetContextAsync();
				await Task.Delay(1000);
				context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("slow answer"));
				context.Response.Close();
			});
			Platform.Init();
			First first = null;
			using (var screen = Platform.Loop.Invoke(() => new Screen(new Application { MainPage = new NavigationPage(first = new First()) })))
			{
				Assert.Equal("", screen.Execute("type Name Sam"));
				Assert.Equal("appearing;", first.Log);
				Assert.Equal("", screen.Execute("tap Go"));
				Assert.StartsWith("ALERT \"Sure?\" \"Go as Sam\" -> answer \"Yes\" | \"No\"", screen.Render());
				Assert.Equal("", screen.Execute("answer Yes"));
				Assert.Equal("ContentPage \"Second\"\n- Label \"slow answer\"", screen.Render());
				Assert.Equal("appearing;disappearing;", first.Log);
				Assert.Equal("", screen.Execute("back"));
				Assert.Equal("appearing;disappearing;appearing;", first.Log);
			}
			server.Stop();
		}
	}
}
