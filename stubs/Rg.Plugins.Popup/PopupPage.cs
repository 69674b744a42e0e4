// Stand-in for the Rg.Plugins.Popup package (not served here): a PopupPage is a ContentPage that
// PopupNavigation shows modally above the app's pages and pops again.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
	public enum MoveAnimationOptions
	{
		Center, Left, Right, Top, Bottom
	}
}

namespace Rg.Plugins.Popup.Animations
{
	/// <summary>Where the popup slides in from and out to.</summary>
	public class MoveAnimation
	{
		public MoveAnimationOptions PositionIn { get; set; }

		public MoveAnimationOptions PositionOut { get; set; }
	}
}

namespace Rg.Plugins.Popup.Pages
{
	public class PopupPage : ContentPage
	{
		public bool HasSystemPadding { get; set; } = true;

		public bool CloseWhenBackgroundIsClicked { get; set; } = true;

		public Animations.MoveAnimation Animation { get; set; }

		protected internal virtual Task OnAppearingAnimationEnd() => Task.CompletedTask;

		protected internal virtual Task OnDisappearingAnimationBegin() => Task.CompletedTask;

		/// <summary>A tap on the background around the popup; true closes it.</summary>
		protected internal virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;
	}
}

namespace Rg.Plugins.Popup.Services
{
	public static class PopupNavigation
	{
		static INavigation Navigation => Application.Current.MainPage.Navigation;

		public static async Task PushAsync(PopupPage page, bool animate = true)
		{
			await Navigation.PushModalAsync(page, false);
			await page.OnAppearingAnimationEnd();
		}

		public static async Task PopAsync(bool animate = true)
		{
			if (Navigation.ModalStack.LastOrDefault() is PopupPage page)
			{
				await page.OnDisappearingAnimationBegin();
				await Navigation.PopModalAsync(false);
			}
		}

		static Page LastOrDefault(this System.Collections.Generic.IReadOnlyList<Page> pages) => pages.Count > 0 ? pages[pages.Count - 1] : null;
	}
}
