using eServiceXamarinFrontEnd.Views;
using Xamarin.Forms;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	public class AppStartTests
	{
		[Fact]
		public void FirstLaunchShowsTheSignInPage()
		{
			using (new BackEnd())
			{
				AndroidHost.Platform.Loop.Invoke(() => new App());
				System.Threading.Thread.Sleep(500);
				var top = AndroidHost.Platform.Loop.Invoke(() => ((NavigationPage)Application.Current.MainPage).CurrentPage);
				Assert.IsType<LoginPage>(top);
			}
		}
	}
}
