using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	/// <summary>
	/// An entry whose keyboard "Next" key moves the focus to NextView; the platform renderer calls
	/// OnNext when that key is pressed.
	/// </summary>
	public class NextKeyEntry : Entry
	{
		public static readonly BindableProperty NextViewProperty =
			BindableProperty.Create("NextView", typeof(View), typeof(NextKeyEntry));

		public static readonly BindableProperty ReturnButtonProperty =
			BindableProperty.Create("ReturnButton", typeof(ReturnButtonType), typeof(NextKeyEntry), ReturnButtonType.None);

		public View NextView
		{
			get { return (View)GetValue(NextViewProperty); }
			set { SetValue(NextViewProperty, value); }
		}

		public ReturnButtonType ReturnButton
		{
			get { return (ReturnButtonType)GetValue(ReturnButtonProperty); }
			set { SetValue(ReturnButtonProperty, value); }
		}

		public void OnNext()
		{
			NextView?.Focus();
		}
	}
}
