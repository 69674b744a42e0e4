/*
 * Runs the home screen of a complaint and suggestion service. It binds the customer name, ID,
 * notification count and five action buttons to a HomeViewModel, and reacts to three view-model
 * values: notification count, language change and policy-holder status. It shares one side menu
 * with the rest of the app through App.appSideMenu. It subscribes to side-menu and App messages in
 * OnAppearing and removes them in OnDisappearing, so handlers are only active while the page is
 * shown.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using Rg.Plugins.Popup.Services;
using ReactiveUI;
using SlideOverKit;
using Xamarin.Forms;
using System.Globalization;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class HomePage : MenuContainerPage,IViewFor<HomeViewModel>
    {
        /// <summary>
        /// Backs ViewModel as a two-way bindable property whose default is null, so ViewModel stays
        /// null until something assigns it.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(HomeViewModel),
                typeof(HomePage), null, BindingMode.TwoWay);

        public HomeViewModel ViewModel
        {
            get { return (HomeViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The ReactiveUI-facing view model; setting any object that is not a HomeViewModel throws
        /// InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (HomeViewModel)value; }
        }

        protected Label _btnLabel;
        protected Image _btnImage;
        protected Image _bgImage;
        protected StackLayout _btnStackLayout;

        public HomePage()
		{
            InitializeComponent();
          
            // The culture test lowercases the English name and looks for "arabic", so a name like
            // "Arabic (Egypt)" matches. The two labels then move to the end side; with no else
            // here, other cultures keep the alignment they start with.
            CultureInfo ci = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
            if (ci.EnglishName.ToLower().Contains("arabic"))
            {
                WelcomeLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                NationalIDLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
            
            // The menu is a single instance held by App and shared between pages, so its button
            // text is refreshed for the current language each time a HomePage is built. The cast
            // assumes it is a SideMenuPage.
            this.SlideMenu = App.appSideMenu;
            //Reload the side menu for language settings
            (this.SlideMenu as SideMenuPage).reloadButtonText();
            
            SideMenuButton.GestureRecognizers.Add(new  TapGestureRecognizer() {
                Command= new Command(()=> {
                    showSideMenu();
				})
            });

            // Two-way bindings between view-model values and label text.
            this.Bind(ViewModel, vm => vm.CustomerName, v => v.CustomerName.Text);
            this.Bind(ViewModel, vm => vm.CustomerID, v => v.CustomerID.Text);

            this.Bind(ViewModel, vm => vm.NotificationCount, v => v.NotificationCountText.Text);
          

            // Button commands are bound through ReactiveUI, but StatusInformation uses a plain
            // Clicked handler that calls showList.
            this.BindCommand(ViewModel, vm => vm.NewComlaintReqst, v => v.NewComlaintReqst);
            this.BindCommand(ViewModel, vm => vm.ReOpenComplaint, v => v.ReOpenComplaint);
            this.BindCommand(ViewModel, vm => vm.EscalateComplaint, v => v.EscalateComplaint);
            this.BindCommand(ViewModel, vm => vm.PolicyDetails, v => v.PolicyDetails);
            this.BindCommand(ViewModel, vm => vm.ProfileInformation, v => v.ProfileInformation);
            StatusInformation.Clicked += (object sender, EventArgs e) => { ViewModel.showList(); };
            
            //INfo - Notification logic
            this.WhenAnyValue(x => x.ViewModel.NotificationCount)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(notifications =>
                {
                    // A positive count shows the badge with the number and clears the icon's top
                    // margin. Zero or less hides the badge and pushes the icon down 20 units. For
                    // example, 3 gives a visible badge reading "3" with margin 0.
                    if (notifications > 0)
                    {
                        NotificationCountBlock.IsVisible = true;

                        NotificationIcon.Margin = new Thickness(0, 0, 0, 0);
                        NotificationCountText.Text = notifications.ToString();
                    }
                    else
                    {
                        NotificationCountBlock.IsVisible = false;

                        NotificationIcon.Margin = new Thickness(0, 20, 0, 0);
                    }
                });
            // INfo - To capture any langauge change and reload the UI
            this.WhenAnyValue(x => x.ViewModel.LanguageChanged)
                .Where(x => x == true)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(changed =>
                {
                    // Runs only when LanguageChanged becomes true. The texts are reset from the
                    // resources first because the Replace calls below edit whatever text is
                    // currently on the buttons. Without the reset they would work on the previous
                    // language's wording.
                    WelcomeLabel.Text = AppResources.WelcomeText;
                    NationalIDLabel.Text = AppResources.NationalIDText;
                    NewComlaintReqst.Text = AppResources.NewComplaintRequestText;
                    ReOpenComplaint.Text = AppResources.Re_openedComplaintsText;
                    EscalateComplaint.Text = AppResources.EscalatedcomplaintsText;
                    StatusInformation.Text = AppResources.ComplaintsStatusText;
                    PolicyDetails.Text = AppResources.PolicyDetailsText;
                    ProfileInformation.Text = AppResources.ProfileinformationText;

                    ci = DependencyService.Get<ILocalize>().GetLocalCultureInfo();

                    if (ci.EnglishName.ToLower().Contains("arabic"))
                    {
                        WelcomeLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                        NationalIDLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                    }
                    else
                    {
                        WelcomeLabel.HorizontalOptions = LayoutOptions.Start;
                        NationalIDLabel.HorizontalOptions = LayoutOptions.Start;
                    }

                    ci = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
                    // Replace is case-sensitive and exact, so a text such as "Complaint Status"
                    // would become "Suggestion Status", while text without that exact word is left
                    // unchanged.
                    if (!(ViewModel.IsPolicyHolder))
                    {
                        ReOpenComplaint.Text = ReOpenComplaint.Text.Replace("Complaint", "Suggestion");
                        NewComlaintReqst.Text = NewComlaintReqst.Text.Replace("Complaint", "Suggestion");
                        EscalateComplaint.Text = EscalateComplaint.Text.Replace("complaint", "Suggestion");
                        StatusInformation.Text = StatusInformation.Text.Replace("Complaint", "Suggestion");

                    }
                });

            // DistinctUntilChanged lets the handler run once for the first value and then only
            // when the value flips. The true branch only re-enables the two buttons; the renamed
            // text, grey colour, hidden national ID and disabled PolicyDetails set for a
            // non-holder are not reverted here.
            this.WhenAnyValue(x => x.ViewModel.IsPolicyHolder)
                .ObserveOn(RxApp.MainThreadScheduler).DistinctUntilChanged()
                .Subscribe(holder =>
                {
                    ReOpenComplaint.IsEnabled = holder;
                    EscalateComplaint.IsEnabled = holder;
                    (this.SlideMenu as SideMenuPage).setHolderorNot(holder);
                    if(!holder)
                    {
                        ReOpenComplaint.Text = ReOpenComplaint.Text.Replace("Complaint", "Suggestion");
                        NewComlaintReqst.Text = NewComlaintReqst.Text.Replace("Complaint", "Suggestion");
                        EscalateComplaint.Text = EscalateComplaint.Text.Replace("complaint", "Suggestion");
                        StatusInformation.Text = StatusInformation.Text.Replace("Complaint", "Suggestion");
                        // Half-transparent grey marks the two disabled buttons.
                        ReOpenComplaint.BackgroundColor = new Color(0.5, 0.5, 0.5, 0.5);
                        EscalateComplaint.BackgroundColor = new Color(0.5, 0.5, 0.5, 0.5);
                        NationalIDLabel.IsVisible = false;
                        PolicyDetails.IsEnabled = false;
                        ProfileInformation.IsEnabled = true;
                    }

                });

            //Info- To catch notification on the menu page click & navigate
            NotificationSection.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () => {
                    // Marks the notifications as seen and opens the list, awaited inside the tap
                    // command.
                    await OnNotificationClickedAsync();

                })
            });


        }

        /// <summary>
        /// Repeats the language handler's reset, realign and rename steps. OnAppearing calls it, so
        /// the page shows the current language and holder wording each time it comes back into
        /// view.
        /// </summary>
        void AlignUI()
        {
            WelcomeLabel.Text = AppResources.WelcomeText;
            NationalIDLabel.Text = AppResources.NationalIDText;
            NewComlaintReqst.Text = AppResources.NewComplaintRequestText;
            ReOpenComplaint.Text = AppResources.Re_openedComplaintsText;
            EscalateComplaint.Text = AppResources.EscalatedcomplaintsText;
            StatusInformation.Text = AppResources.ComplaintsStatusText;
            PolicyDetails.Text = AppResources.PolicyDetailsText;
            ProfileInformation.Text = AppResources.ProfileinformationText;

            CultureInfo ci = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
            if (ci.EnglishName.ToLower().Contains("arabic"))
            {
                WelcomeLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                NationalIDLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
            else
            {
                WelcomeLabel.HorizontalOptions = LayoutOptions.Start;
                NationalIDLabel.HorizontalOptions = LayoutOptions.Start;
            }
            // Needs ViewModel to be set by the time the page appears; otherwise this dereference
            // throws.
            if(! (ViewModel.IsPolicyHolder))
            {
                ReOpenComplaint.Text = ReOpenComplaint.Text.Replace("Complaint", "Suggestion") ;
                NewComlaintReqst.Text = NewComlaintReqst.Text.Replace("Complaint", "Suggestion");
                EscalateComplaint.Text = EscalateComplaint.Text.Replace("complaint", "Suggestion");
                StatusInformation.Text = StatusInformation.Text.Replace("Complaint", "Suggestion");

            }
            
        }
        /// <summary>
        /// setNotificationCount runs before the popup is pushed, and the popup receives the view
        /// model's current NotificationList.
        /// </summary>
        async Task OnNotificationClickedAsync()
        {
            ViewModel.setNotificationCount();
                await PopupNavigation.PushAsync(new NotificationPage(ViewModel.NotificationList));
        }
       
        /// <summary>
        /// Opens the shared slide-over menu through MenuContainerPage.
        /// </summary>
        public void showSideMenu()
        {
            
            this.ShowMenu();
        }
        public void hideSideMenu()
        {
            this.HideMenu();
        }

		/// <summary>
		/// Each call adds the message subscriptions below, which OnDisappearing removes again.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

            AlignUI();
            // Hides the navigation bar, since the page uses its own side-menu button.
            NavigationPage.SetHasNavigationBar(this, false);
           
            //INfo - if the page is invisible unsubscribe the MEssengers which cause multiple sendings
            MessagingCenter.Subscribe<SideMenuPage>(this, "Signout", (obj) =>
            {
                try
                {
                    // Every handler in this method wraps its view-model call in a catch that
                    // discards the exception, so a failing action leaves the page as it is.
                    ViewModel.signOut();
                }
                catch
                {

                }
            });
            MessagingCenter.Subscribe<SideMenuPage>(this, "Feedback", (obj) =>
            {
               
                try
                {
                    // The menu is closed first so that it is not left open over the page the view
                    // model moves to.
                    this.HideMenu();
                    ViewModel.showFeedback();
                }
                catch
                {

                }
            });


            MessagingCenter.Subscribe<SideMenuPage>(this, "Profile", (obj) =>
            {
              
                try
                {
                    this.HideMenu();
                    ViewModel.gotoProfileInformation();
                }
                catch
                {

                }
              
            });

            MessagingCenter.Subscribe<SideMenuPage>(this, "Language", async (obj) =>
            {
                try
                {
                    this.HideMenu();
                    // The result is the text of the button chosen, so setLanguage receives
                    // "English" or "Arabic". Cancel skips it, but the menu text is reloaded either
                    // way.
                    var action = await DisplayActionSheet(
                                 "Select Language",
                                 "Cancel",
                                 null,
                                 "English", "Arabic");
                    if (action != "Cancel")
                    {
                        ViewModel.setLanguage(action);
                        
                    }
                    (this.SlideMenu as SideMenuPage).reloadButtonText();
                }
                catch
                {

                }

            });
            MessagingCenter.Subscribe<SideMenuPage>(this, "Settings", (obj) =>
            {
                
                try
                {
                    this.HideMenu();
                    ViewModel.gotoSettings();
                }
                catch
                {

                }
            });

           
            MessagingCenter.Subscribe<SideMenuPage>(this, "ChangePassword", (obj) =>
            {
               
                try
                {
                    this.HideMenu();
                    ViewModel.gotoChangePassword();                 
                }
                catch
                {

                }
            });

            //INfo - Notification
            MessagingCenter.Subscribe<App>(this, "FCM", (obj) => {
                //Notification arrive
                
                try
                {
                    // An "FCM" message from App makes the view model fetch notifications again. A
                    // new count then reaches the badge through the NotificationCount subscription
                    // in the constructor.
                    ViewModel.getNotifications();
                }
                catch
                {

                }

            });

            // "FCM_SUBSCRIBE" is sent as App by the phone's token service once it has stored a new
            // push token, which asks this page to register it.
            MessagingCenter.Subscribe<App>(this, "FCM_SUBSCRIBE", (obj) => {
                
                try
                {
                    ViewModel.SubcribeFCM();
                  
                }
                catch
                {

                }

            });


        }
		/// <summary>
		/// Removes all eight subscriptions made in OnAppearing. Without this, each return to the
		/// page would add another copy of every handler, and one message would run its action
		/// several times.
		/// </summary>
		protected override void OnDisappearing()
		{

            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Feedback");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Signout");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Language");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Profile");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Settings");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "ChangePassword");
            MessagingCenter.Unsubscribe<App>(this, "FCM_SUBSCRIBE");
            MessagingCenter.Unsubscribe<App>(this, "FCM");
            
            // The base call comes after the unsubscribes, so no handler of this page is left
            // registered once it has run.
            base.OnDisappearing();
        }
    }
}
