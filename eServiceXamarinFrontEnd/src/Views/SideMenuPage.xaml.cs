/*
 * Defines a sliding side menu whose entries publish MessagingCenter messages when tapped instead
 * of navigating themselves. The constructor sets the menu's size, slide direction and colours. It
 * then attaches a tap recognizer to each entry, which calls a private handler that sends one
 * string key with this menu as sender. Pages subscribed to SideMenuPage messages with those keys
 * do the actual work, and reloadButtonText refreshes entry captions from the localized resources.
 */
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : SlideMenuView
    {

        public SideMenuPage()
        {
            // InitializeComponent must run first because it creates the named elements such as
            // SignOut and Review that the following lines use; before it runs they are null.
            InitializeComponent();
            IsFullScreen = true;
            WidthRequest = 250;
            MenuOrientations = MenuOrientation.RightToLeft;
            BackgroundColor = Color.FromHex("#f1f2f3");
            BackgroundViewColor = Color.FromHex("#0000003C");
            HorizontalOptions = LayoutOptions.Start;
            // A TapGestureRecognizer reacts to a tap anywhere on the element it is attached to,
            // not only on its caption text.
            SignOut.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnSignOutClicked();
                })
            });
            Review.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnReviewClicked();
                })
            });
            Language.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnLanguageClicked();
                })
            });
            Profile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnProfileClicked();
                })
            });

            Settings.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnSettingsClicked();
                })
            });
            ChangePassword.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnChangePasswordClicked();
                })
            });
        }

        private void OnSignOutClicked()
        {
            // A subscriber must register with sender type SideMenuPage and this exact key; with a
            // different type or spelling the message is not delivered to it, and no error is
            // raised.
            MessagingCenter.Send<SideMenuPage>(this, "Signout");
        }

        private void OnReviewClicked()
        {
            MessagingCenter.Send<SideMenuPage>(this, "Feedback");
        }

        private void OnLanguageClicked()
        {
            MessagingCenter.Send<SideMenuPage>(this, "Language");
        }

        private void OnProfileClicked()
        {
            MessagingCenter.Send<SideMenuPage>(this, "Profile");
        }

        private void OnSettingsClicked()
        {
            MessagingCenter.Send<SideMenuPage>(this, "Settings");
        }

        private void OnChangePasswordClicked()
        {
            MessagingCenter.Send<SideMenuPage>(this, "ChangePassword");
        }

        /// <summary>
        /// AppResources is read at call time, so calling this after the resource culture changes
        /// shows these captions in the new language without rebuilding the menu.
        /// </summary>
        public void reloadButtonText()
        {
            SignOutLabel.Text = AppResources.SignoutText;
            ProfileLabel.Text = AppResources.ProfileinformationText;
            ReviewLabel.Text = AppResources.Review_feedbackText;
            SettingsLabel.Text = AppResources.SettingsText;
            ChangePasswordLabel.Text = AppResources.ChangePasswordText;
        }
        public void setHolderorNot(bool isHolder)
        {
            Review.IsVisible = false;

        }
    }
}
