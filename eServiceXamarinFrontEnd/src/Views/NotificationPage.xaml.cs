/*
 * Shows the notification list passed to the constructor in a popup page, and closes the popup with
 * an animation when the Close element is tapped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : PopupPage
    {
        public NotificationPage(List<NotificationResponse> notificationList)
        {
            InitializeComponent();

            ListView_Notification.ItemsSource = null;
            ListView_Notification.ItemsSource = notificationList;

            // Tapping Close runs ClosePopup, which pops the topmost page from the popup navigation
            // stack.
            Close.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { ClosePopup(this, new EventArgs()); }) });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override Task OnAppearingAnimationEnd()
        {
            // Fades the content to full opacity over 250 milliseconds once the opening animation
            // ends.
            return Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBegin()
        {
            return Content.FadeTo(1, 250);
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the back button leaves this
        /// popup open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        private void ClosePopup(object sender, EventArgs e)
        {
            // The `true` argument makes the pop animated.
            PopupNavigation.PopAsync(true);
        }
    }
}
