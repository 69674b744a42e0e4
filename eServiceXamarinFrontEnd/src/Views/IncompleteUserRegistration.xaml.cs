/*
 * Popup page whose cancel button just closes it, while continue first broadcasts a "GotoOTP"
 * MessagingCenter message, then closes the popup.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Rg.Plugins.Popup.Enums;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class IncompleteUserRegistration : PopupPage
    {
        public IncompleteUserRegistration()
        {
			InitializeComponent();
		}

		void CancelButtonClicked(object sender, EventArgs e) {
			PopupNavigation.PopAsync();
		}

		void ContinueButtonClicked(object sender, EventArgs e)
		{
			// The message is sent before popping, so subscribers hear it with this page as sender.
			MessagingCenter.Send(this, "GotoOTP");
			PopupNavigation.PopAsync();
		}
    }
}
