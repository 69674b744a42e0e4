/*
 * Starts the app as the ReactiveUI screen: it prepares the Akavache cache, applies a saved
 * language on Android and iOS, creates the shared API managers, maps each view model type to the
 * page that shows it, and picks the first screen. Both cache reads block with Wait, so startup
 * pauses until the cache answers. A missing cache key becomes a default rather than an error. With
 * no saved token the router opens login; otherwise the token goes to the user manager and the home
 * screen opens.
 */
using eServiceXamarinFrontEnd.Api;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Views;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;

using Xamarin.Forms;
using eServiceXamarinFrontEnd.Model;
using Akavache;

namespace eServiceXamarinFrontEnd
{
    public partial class App : Application,IScreen
    {
      
        /// <summary>
        /// Static so other code can reach the one side menu; it stays null until the constructor
        /// creates it.
        /// </summary>
        public static SideMenuPage appSideMenu;

        /// <summary>
        /// The navigation stack that IScreen requires; the first route is pushed onto it at the end
        /// of the constructor.
        /// </summary>
        public RoutingState Router { get; set; }
        /// <summary>
        /// Set once in the constructor and read statically elsewhere, so all three managers share
        /// one RestService instance.
        /// </summary>
        public static UserManager userManager { get; private set; }
        public static ComplaintsManager complaintsManager { get; private set; }
        public static ReviewManager reviewManager { get; private set; }

        /// <summary>
        /// Startup order matters: cache first, then culture, managers, view registrations and
        /// finally the first route chosen by whether a token was saved.
        /// </summary>
        public App()
        {
            InitializeComponent();

            // ApplicationName must be set before EnsureInitialized and before the first cache read
            // below, so the cache files land under this app's name.
            BlobCache.ApplicationName = "eServiceXamarinFrontEnd";
            BlobCache.EnsureInitialized();

            // Only these two platforms read the saved language; on any other platform the culture
            // is left unchanged.
            if ((Device.OS == TargetPlatform.Android) || (Device.OS == TargetPlatform.iOS))
            {
                // A missing "Language" key raises KeyNotFoundException, which is caught and
                // replaced with "en", so a first run gets English. Any other cache error is not
                // caught here.
                var ci = new CultureInfo(BlobCache.LocalMachine.GetObject<string>("Language")
    .Catch<string, KeyNotFoundException>(ke => Observable.Return("en"))
    .Wait());

                AppResources.Culture = ci; // set the RESX for resource localization
                DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods

            }

           

            Router = new RoutingState();

            // A single RestService is passed to every manager, so a token set through userManager
            // is held by the same service the other managers use.
            var restService = new RestService();
            userManager = new UserManager(restService);
            complaintsManager = new ComplaintsManager(restService);
            reviewManager = new ReviewManager(restService);

            // Registered as IScreen so that RoutedViewHost and any view model that looks up
            // IScreen get this router.
            Locator.CurrentMutable.RegisterConstant(this, typeof(IScreen));

            // Each Register takes a factory, so every lookup builds a new page instance. A view
            // model type with no line here has no page to show when the router navigates to it.
            Locator.CurrentMutable.Register(() => new LoginPage(), typeof(IViewFor<LoginViewModel>));
            Locator.CurrentMutable.Register(() => new RegPolicyHolderPage(), typeof(IViewFor<RegPolicyHolderViewModel>));
            Locator.CurrentMutable.Register(() => new RegSelectionPage(), typeof(IViewFor<RegSelectionViewModel>));
            Locator.CurrentMutable.Register(() => new RegNonPolicyHolderPage(), typeof(IViewFor<RegNonPolicyHolderViewModel>));
            Locator.CurrentMutable.Register(() => new OTPVerificationPage(), typeof(IViewFor<OTPVerificationViewModel>));
            Locator.CurrentMutable.Register(() => new HomePage(), typeof(IViewFor<HomeViewModel>));
            Locator.CurrentMutable.Register(() => new LandingPage(), typeof(IViewFor<LandingPageViewModel>));
            Locator.CurrentMutable.Register(() => new NewComplaintRequestPage(), typeof(IViewFor<NewComplaintRequestViewModel>));
            // The same page type is registered for two different view model types, here and again
            // below.
            Locator.CurrentMutable.Register(() => new ComplaintEscalatePage(), typeof(IViewFor<EscalateComplaintViewModel>));
            Locator.CurrentMutable.Register(() => new ComplaintsListPage(), typeof(IViewFor<ComplaintsListViewModel>));
            Locator.CurrentMutable.Register(() => new ComplaintEscalatePage(), typeof(IViewFor<ComplaintEscalateViewModel>));
            Locator.CurrentMutable.Register(() => new ComplaintDetailsPage(), typeof(IViewFor<ComplaintDetailsViewModel>));
            Locator.CurrentMutable.Register(() => new ComplaintResolvedPage(), typeof(IViewFor<ComplaintResolvedViewModel>));
            Locator.CurrentMutable.Register(() => new ComplaintRegistered(), typeof(IViewFor<ComplaintRegisteredViewModel>));
            Locator.CurrentMutable.Register(() => new SetPasswordPage(), typeof(IViewFor<SetPasswordViewModel>));
            Locator.CurrentMutable.Register(() => new ForgotPasswordPage(), typeof(IViewFor<ForgotPasswordViewModel>));
            Locator.CurrentMutable.Register(() => new ForgotPasswordOTPView(), typeof(IViewFor<ForgotPasswordOTPViewModel>));
            Locator.CurrentMutable.Register(() => new ReviewPage(), typeof(IViewFor<FeedBackViewModel>));
            Locator.CurrentMutable.Register(() => new EscalatedComplaintListPage(), typeof(IViewFor<EscalatedComplaintListViewModel>));
            Locator.CurrentMutable.Register(() => new EscalatedComplaintDetailsPage(), typeof(IViewFor<EscalatedComplaintDetailsViewModel>));
            Locator.CurrentMutable.Register(() => new ReOpenedComplaintsListPage(), typeof(IViewFor<ReOpenedComplaintsListViewModel>));
            Locator.CurrentMutable.Register(() => new ReOpenedComplaintDetailsPage(), typeof(IViewFor<ReOpenedComplaintDetailsViewModel>));
            Locator.CurrentMutable.Register(() => new SuggestionsListPage(), typeof(IViewFor<SuggestionsListViewModel>));
            Locator.CurrentMutable.Register(() => new SuggestionsDetailsPage(), typeof(IViewFor<SuggestionsDetailsViewModel>));
            Locator.CurrentMutable.Register(() => new ProfileInformationPage(), typeof(IViewFor<ProfileInformationViewModel>));
            Locator.CurrentMutable.Register(() => new PolicyListPage(), typeof(IViewFor<PolicyListViewModel>));
            Locator.CurrentMutable.Register(() => new PolicyDetailsPage(), typeof(IViewFor<PolicyDetailsViewModel>));
            Locator.CurrentMutable.Register(() => new ReplayPage(), typeof(IViewFor<ReplayViewModel>));
            Locator.CurrentMutable.Register(() => new SettingsPage(), typeof(IViewFor<SettingsViewModel>));
            Locator.CurrentMutable.Register(() => new ChangePasswordPage(), typeof(IViewFor<ChangePasswordViewModel>));
            Locator.CurrentMutable.Register(() => new UserGuide(), typeof(IViewFor<UserGuideViewModel>));
            Locator.CurrentMutable.Register(() => new NonCustomerProfilePage(), typeof(IViewFor<NonCustomerProfileViewModel>));

            appSideMenu = new SideMenuPage();
            // A missing "TOKEN" key is turned into null. That null is what sends the user to login
            // instead of home.
            var savedToken = BlobCache.LocalMachine.GetObject<LoginResponse>("TOKEN").Catch<LoginResponse, KeyNotFoundException>(ke => Observable.Return<LoginResponse>(null)).Wait();
            if (savedToken == null)
            {
                Router.Navigate.Execute(new LoginViewModel()).Subscribe();
            }
            else {
                // The token must reach userManager before the home view model runs, so later API
                // calls carry it.
                userManager.setToken(savedToken.access_token);
                // shouldshowhelp is true only on this path, where a saved token skips login.
                Router.Navigate.Execute(new HomeViewModel(shouldshowhelp: true)).Subscribe();
            }
            // The host is created after the first Navigate, so it shows the view model already at
            // the top of the stack.
            MainPage = new RoutedViewHost();
        }

        /// <summary>
        /// The lifecycle hooks are empty; all setup runs once in the constructor and is not
        /// repeated on resume.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
