/*
 * Shows either a button or a running activity indicator in the same place: the button while idle,
 * the indicator while IsBusy is true. The two colour properties are bindable, and their change
 * callbacks copy each new value onto the inner button, whereas Text simply passes through to it.
 * Pages wire commands and handlers to the inner button that GetButton returns, since this view has
 * no click event of its own.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	/// <summary>
	/// A button that gives way to an activity indicator while IsBusy; pages bind their commands to
	/// the inner button, which GetButton returns.
	/// </summary>
	public class ButtonWithBusyIndicator : ContentView
	{
		public static readonly BindableProperty ButtonBgColorProperty =
			BindableProperty.Create("ButtonBgColor", typeof(Color), typeof(ButtonWithBusyIndicator), Color.Default,
				propertyChanged: (b, o, n) => ((ButtonWithBusyIndicator)b).button.BackgroundColor = (Color)n);

		public static readonly BindableProperty ButtonTextColorProperty =
			BindableProperty.Create("ButtonTextColor", typeof(Color), typeof(ButtonWithBusyIndicator), Color.Default,
				propertyChanged: (b, o, n) => ((ButtonWithBusyIndicator)b).button.TextColor = (Color)n);

		readonly Button button = new Button();
		readonly ActivityIndicator indicator = new ActivityIndicator { IsVisible = false, IsRunning = false };

		public ButtonWithBusyIndicator()
		{
			Content = new Grid { Children = { button, indicator } };
		}

		public string Text
		{
			get { return button.Text; }
			set { button.Text = value; }
		}

		public Color ButtonBgColor
		{
			get { return (Color)GetValue(ButtonBgColorProperty); }
			set { SetValue(ButtonBgColorProperty, value); }
		}

		public Color ButtonTextColor
		{
			get { return (Color)GetValue(ButtonTextColorProperty); }
			set { SetValue(ButtonTextColorProperty, value); }
		}

		public bool IsBusy
		{
			get { return indicator.IsRunning; }
			set
			{
				// Setting true hides the button while the indicator spins, so a busy control takes
				// no taps; the getter reads IsRunning back.
				indicator.IsRunning = indicator.IsVisible = value;
				button.IsVisible = !value;
			}
		}

		public Button GetButton() => button;

		public static Button GetButton(ButtonWithBusyIndicator busyButton) => busyButton.button;
	}
}
