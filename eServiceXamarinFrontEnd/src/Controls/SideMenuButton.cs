/*
 * Another Button subclass that adds no members or behavior here.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	public class SideMenuButton : Button
	{
		public SideMenuButton()
		{
		}
	}
}
