/*
 * Code-behind for a page of guide texts that is laid out left-aligned or right-aligned to match
 * the current culture, and that lets the user switch language. The side menu button opens the
 * LanguageSideMenu set as SlideMenu. While the page is shown, a "LanguageLogin" message shows a
 * language picker and passes the choice to ViewModel.setLanguage. When the view model's
 * LanguageChanged becomes true, AlignUI runs again on the main thread. AlignUI resets every
 * label's alignment and text, so it can be run any number of times.
 */
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using SlideOverKit;
using System;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserGuide : MenuContainerPage, IViewFor<UserGuideViewModel>
    {


        /// <summary>
        /// InitializeComponent must run first because it creates the named controls that AlignUI
        /// writes to; the first AlignUI call sets the layout for the culture in effect at
        /// construction.
        /// </summary>
        public UserGuide()
        {
            InitializeComponent();

            // The menu is assigned before the button handler is wired, so ShowMenu always has a
            // menu to open.
            this.SlideMenu = new LanguageSideMenu();

            SideMenuButton.Clicked += (sender, e) => { this.ShowMenu(); };

            AlignUI();

            // Stores false under "NotFirstLaunch" in the application-wide Properties dictionary on
            // every construction of this page.
            App.Current.Properties["NotFirstLaunch"] = false;

            // Where drops false values, so only a change to true triggers a realign; ObserveOn
            // puts the handler on the main thread because control properties are set inside it.
            this.WhenAnyValue(x => x.ViewModel.LanguageChanged).Where(x => x).ObserveOn(RxApp.MainThreadScheduler).Subscribe(changed =>
            {
                AlignUI();
            });
        }

        private void AlignUI()
        {
            // The check is a substring match on the culture's English name, lowercased: "Arabic
            // (Egypt)" gives true and "English (United States)" gives false.
            var isArabic = DependencyService.Get<Resx.ILocalize>().GetLocalCultureInfo().EnglishName.ToLower().Contains("arabic");

            // Arabic puts every title and line at the end of its row and hides the three bullet
            // views; the other branch restores start alignment and shows the bullets, so either
            // branch fully undoes the other.
            if (isArabic)
            {
                Nctitle.HorizontalOptions = LayoutOptions.EndAndExpand;
                Nclabelone.HorizontalOptions = LayoutOptions.EndAndExpand;
                Nclabeltwo.HorizontalOptions = LayoutOptions.EndAndExpand;
                Nclabelthree.HorizontalOptions = LayoutOptions.EndAndExpand;

                Rotitle.HorizontalOptions = LayoutOptions.EndAndExpand;
                Rolabelone.HorizontalOptions = LayoutOptions.EndAndExpand;
                Rolabeltwo.HorizontalOptions = LayoutOptions.EndAndExpand;
                Rolabelthree.HorizontalOptions = LayoutOptions.EndAndExpand;

                Ectitle.HorizontalOptions = LayoutOptions.EndAndExpand;
                Eclabelone.HorizontalOptions = LayoutOptions.EndAndExpand;
                Eclabeltwo.HorizontalOptions = LayoutOptions.EndAndExpand;
                Eclabelthree.HorizontalOptions = LayoutOptions.EndAndExpand;

                Notitle.HorizontalOptions = LayoutOptions.EndAndExpand;
                Nolabelone.HorizontalOptions = LayoutOptions.EndAndExpand;
                Nolabeltwo.HorizontalOptions = LayoutOptions.EndAndExpand;

                Prtitle.HorizontalOptions = LayoutOptions.EndAndExpand;
                Prlabelone.HorizontalOptions = LayoutOptions.EndAndExpand;

                NoBulletone.IsVisible = false;
                NoBullettwo.IsVisible = false;
                PrBullet.IsVisible = false;

            }
            else
            {
                Nctitle.HorizontalOptions = LayoutOptions.StartAndExpand;
                Nclabelone.HorizontalOptions = LayoutOptions.StartAndExpand;
                Nclabeltwo.HorizontalOptions = LayoutOptions.StartAndExpand;
                Nclabelthree.HorizontalOptions = LayoutOptions.StartAndExpand;

                Rotitle.HorizontalOptions = LayoutOptions.StartAndExpand;
                Rolabelone.HorizontalOptions = LayoutOptions.StartAndExpand;
                Rolabeltwo.HorizontalOptions = LayoutOptions.StartAndExpand;
                Rolabelthree.HorizontalOptions = LayoutOptions.StartAndExpand;

                Ectitle.HorizontalOptions = LayoutOptions.StartAndExpand;
                Eclabelone.HorizontalOptions = LayoutOptions.StartAndExpand;
                Eclabeltwo.HorizontalOptions = LayoutOptions.StartAndExpand;
                Eclabelthree.HorizontalOptions = LayoutOptions.StartAndExpand;

                Notitle.HorizontalOptions = LayoutOptions.StartAndExpand;
                Nolabelone.HorizontalOptions = LayoutOptions.StartAndExpand;
                Nolabeltwo.HorizontalOptions = LayoutOptions.StartAndExpand;

                Prtitle.HorizontalOptions = LayoutOptions.StartAndExpand;
                Prlabelone.HorizontalOptions = LayoutOptions.StartAndExpand;

                NoBulletone.IsVisible = true;
                NoBullettwo.IsVisible = true;
                PrBullet.IsVisible = true;

            }
            
            // Texts are read again from AppResources on every call, not only on the first, so a
            // realign after a language change also refreshes the wording.
            Nctitle.Text = Resx.AppResources.Userguidenewcomplaintrequest;
            Nclabelone.Text = Resx.AppResources.Userguideclickcomplaint;
            Nclabeltwo.Text = Resx.AppResources.Userguidefillform;
            Nclabelthree.Text = Resx.AppResources.Userguidesubmit;

            Rotitle.Text = Resx.AppResources.Userguidereopenedcomplaint;
            Rolabelone.Text = Resx.AppResources.Userguideclickreopenedcomplaint;
            Rolabeltwo.Text = Resx.AppResources.Userguidereopenedstatus;
            Rolabelthree.Text = Resx.AppResources.Userguidereopenedescalate;

            Ectitle.Text = Resx.AppResources.Userguideescalatedcomplaint;
            Eclabelone.Text = Resx.AppResources.Userguideclickescalatedcomplaint;
            Eclabeltwo.Text = Resx.AppResources.Userguideescalatedstatus;
            Eclabelthree.Text = Resx.AppResources.Userguideescalatedclose;

            Notitle.Text = Resx.AppResources.Userguidenotifications;
            Nolabelone.Text = Resx.AppResources.Userguidenotificationsfirst;
            Nolabeltwo.Text = Resx.AppResources.Userguidenotificationssecond;

            Prtitle.Text = Resx.AppResources.Userguideprofile;
            Prlabelone.Text = Resx.AppResources.Userguideprofilefirst;
        }

        #region IViewFor
        /// <summary>
        /// Backing store for ViewModel, with a default of null and one-way binding.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
          BindableProperty.Create("ViewModel", typeof(UserGuideViewModel),
          typeof(UserGuideViewModel), null, BindingMode.OneWay);

        public UserGuideViewModel ViewModel
        {
            get { return (UserGuideViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The non-generic IViewFor member that ReactiveUI uses; the setter cast throws for any
        /// object that is not a UserGuideViewModel, while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (UserGuideViewModel)value; }
        }
        #endregion


        /// <summary>
        /// The subscription is made on each appearance and removed in OnDisappearing, so only one
        /// handler is active while the page is on screen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<LanguageSideMenu>(this, "LanguageLogin", async (obj) =>
            {
                // Any exception from hiding the menu, showing the sheet or setting the language is
                // caught and ignored, so nothing propagates out of the message handler.
                try
                {
                    this.HideMenu();

                    // DisplayActionSheet returns the text of the tapped button, for example
                    // "Arabic", and that text goes straight to setLanguage.
                    string action = await this.DisplayActionSheet("Select Language", "Cancel", null, "English", "Arabic");

                    if (action != "Cancel")
                    {
                        ViewModel.setLanguage(action);
                    }
                }
                catch (Exception) { }
            });
        }

        protected override void OnDisappearing()
        {
            // Removes the handler added in OnAppearing, so a hidden page no longer answers
            // language requests from the menu.
            MessagingCenter.Unsubscribe<LanguageSideMenu>(this, "LanguageLogin");
            MessagingCenter.Unsubscribe<IncompleteUserRegistration>(this, "GotoOTP");

            base.OnDisappearing();
        }
    }
}
