/*
 * Extends Button with a bindable string property that holds an image name.
 */
using Xamarin.Forms;
using XLabs;

namespace eServiceXamarinFrontEnd.Controls
{
	public class HomeScreenButton : Button
	{
		/// <summary>
		/// Defaults to null and binds one-way, so changes never flow back to the binding source.
		/// </summary>
		public static readonly BindableProperty ImageNameProperty =
		   BindableProperty.Create("ImageName",
								   typeof(string),
								   typeof(HomeScreenButton), default(string), defaultBindingMode: BindingMode.OneWay);

		public string ImageName
		{
			get { return (string)GetValue(ImageNameProperty); }
			set { SetValue(ImageNameProperty, value); }
		}
	}
}
