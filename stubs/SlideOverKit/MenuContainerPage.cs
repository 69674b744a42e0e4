// Stand-in for the SlideOverKit package (not served here): a page that holds a slide-out menu
// view; ShowMenu and HideMenu show and hide it over the page.
using Xamarin.Forms;

namespace SlideOverKit
{
	public enum MenuOrientation
	{
		LeftToRight, RightToLeft, TopToBottom, BottomToTop
	}

	public class SlideMenuView : ContentView
	{
		public bool IsFullScreen { get; set; }

		public MenuOrientation MenuOrientations { get; set; }

		/// <summary>The colour that dims the page behind the shown menu.</summary>
		public Color BackgroundViewColor { get; set; }

		/// <summary>Whether the menu is shown over its page.</summary>
		public bool IsShown { get; internal set; }
	}

	public class MenuContainerPage : ContentPage
	{
		SlideMenuView slideMenu;

		public SlideMenuView SlideMenu
		{
			get { return slideMenu; }
			set
			{
				slideMenu = value;
				if (value != null)
				{
					value.Parent = this;
					value.IsShown = false;
				}
			}
		}

		public void ShowMenu()
		{
			if (slideMenu != null)
			{
				slideMenu.Parent = this;
				slideMenu.IsShown = true;
			}
		}

		public void HideMenu()
		{
			if (slideMenu != null)
				slideMenu.IsShown = false;
		}
	}
}
