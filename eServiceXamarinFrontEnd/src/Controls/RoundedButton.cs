/*
 * Derives from Button without adding members or behavior of its own.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	public class RoundedButton : Button
	{
		public RoundedButton()
		{
		}
	}
}
