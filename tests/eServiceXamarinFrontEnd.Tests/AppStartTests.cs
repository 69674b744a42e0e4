/*
 * Signs the seeded user in through the login screen, checking that Sign In stays disabled until a
 * password is typed and that after a restart the app opens straight on the home page.
 */
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	public class AppStartTests
	{
		[Fact]
		public void SignInReachesHomeAndARestartStaysSignedIn()
		{
			using (var phone = new Phone())
			{
				var login = phone.Do("type Email ahmed@example.com");
				Assert.StartsWith("LoginPage", login);
				Assert.Contains("Login Button \"Sign In\" [disabled]", login);
				var home = phone.Do("type Password Passw0rd!", "tap Login");
				Assert.StartsWith("HomePage", home);
				Assert.Contains("CustomerName Label \"Ahmed Al-Salem!\"", home);
				phone.Restart();
				Assert.StartsWith("HomePage", phone.Do());
			}
		}
	}
}
