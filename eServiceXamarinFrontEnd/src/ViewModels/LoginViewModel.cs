/*
 * Drives the login screen. Email and Password are copied into one shared User object. The Login
 * command first asks App.userManager for a prelogin role and logs in only when that role is
 * "Customer"; otherwise it yields an empty LoginResponse. A response with an access_token is
 * cached under "TOKEN", the token is handed to the user manager, and navigation resets to the home
 * screen; a response without one sets LoginError. The constructor also looks for an unfinished
 * registration, which GotoOtpScreen resumes, and setLanguage switches the culture and rebuilds the
 * login page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using ReactiveUI;
using eServiceXamarinFrontEnd.Model;
using Splat;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using Akavache;
using Rg.Plugins.Popup.Services;
using ReactiveUI.XamForms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class LoginViewModel : ReactiveObject, IRoutableViewModel
    {


        /// <summary>
        /// The constructor's subscriptions keep this in step with Email and Password. Login sends
        /// this same object after replacing its username with the one prelogin returns.
        /// </summary>
        User user = new User();
        LoginResponse loginResponse = new LoginResponse();
        /// <summary>
        /// Replaced by the cached unfinished registration once one is found; until then it is a
        /// freshly constructed object.
        /// </summary>
        NFUserRegistrationResponse lastRegisteredUser = new NFUserRegistrationResponse();


        public ReactiveCommand<object, LoginResponse> Login { get; protected set; }
        public ReactiveCommand<Unit, IRoutableViewModel> Register { get; protected set; }
        public ReactiveCommand<Unit, IRoutableViewModel> ForgotPassword { get; protected set; }

        string _email;
        public string Email
        {
            get { return _email; }
            set { this.RaiseAndSetIfChanged(ref _email, value); }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            set { this.RaiseAndSetIfChanged(ref _password, value); }
        }

        /// <summary>
        /// Fed from Login.IsExecuting in the constructor, so IsLoading is true only while a login
        /// runs.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading
        {
            get { return _isLoading.Value; }

        }



        public string UrlPathSegment
        {
            get { return AppResources.LoginButtonText; }
        }

        string _loginerror;
        public string LoginError
        {
            get { return _loginerror; }
            set { this.RaiseAndSetIfChanged(ref _loginerror, value); }
        }

        bool _isIncompleteRegistration;
        public bool IsIncompleteRegistration
        {
            get { return _isIncompleteRegistration; }
            set { this.RaiseAndSetIfChanged(ref _isIncompleteRegistration, value); }
        }

        public IScreen HostScreen { get; protected set; }

        public LoginViewModel(IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Login is enabled only when both fields hold non-whitespace text, so Email "a" with
            // Password "  " gives false. Evaluating this on any edit also clears LoginError.
            IObservable<bool> canLogin = this.WhenAnyValue(x => x.Email, x => x.Password,
                    (em, pa) => { LoginError = ""; return !string.IsNullOrWhiteSpace(em) && !string.IsNullOrWhiteSpace(pa); });

            // Copies every change into user, so user holds the latest field values when Login
            // runs.
            this.WhenAnyValue(x => x.Email).Subscribe(n => { user.username = n; });
            this.WhenAnyValue(x => x.Password).Subscribe(p => { user.password = p; });

            Register = ReactiveCommand.CreateFromObservable(() =>
                HostScreen.Router.Navigate.Execute(new RegSelectionViewModel()));

            ForgotPassword = ReactiveCommand.CreateFromObservable(() =>
               HostScreen.Router.Navigate.Execute(new ForgotPasswordViewModel()));

            // The typed name goes to prelogin first, and the login proper uses the userName that
            // prelogin returns.
            Login = ReactiveCommand.CreateFromTask(async (object _) =>
            {

                UserPreLoginRequest userPreLoginRequest = new UserPreLoginRequest();
                userPreLoginRequest.Username = user.username;
                var prelogin = await App.userManager.PreloginUser(userPreLoginRequest);

                // Any other role yields an empty LoginResponse. The response handler below treats
                // a response without an access_token as wrong credentials.
                if (prelogin.role=="Customer")
                {
                    user.username = prelogin.userName;
                    return await App.userManager.Login(user);
                }
                else
                {
                    return new LoginResponse();
                }
            }, canLogin);

            Login.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);

            // Any exception from prelogin or login, whatever its cause, shows the connection
            // message.
            Login.ThrownExceptions.Subscribe(ex => LoginError = AppResources.CheckInternetConnection);

            this.WhenAnyObservable(x => x.Login).Subscribe((response) =>
            {

                if (!string.IsNullOrEmpty(response.access_token))
                {
                    // The token is set and navigation runs only after the cache write completes.
                    // NavigateAndReset clears the back stack, so the user can't navigate back to
                    // login.
                    BlobCache.LocalMachine.InsertObject("TOKEN", response).Subscribe((x) =>
                    {

                        App.userManager.setToken(response.access_token);
                    HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(null,true)).Subscribe(r => { });
                    });
                }
                else
                {
                    LoginError = AppResources.UserName_password_Incorrect;

                }
            });

            // A cached "LASTREGISTERED" entry marks an unfinished registration and keeps it for
            // later use; a missing entry (none is kept on a first launch) is mapped to null.
            BlobCache.LocalMachine.GetObject<NFUserRegistrationResponse>("LASTREGISTERED")
                .Catch<NFUserRegistrationResponse, KeyNotFoundException>(ke => Observable.Return<NFUserRegistrationResponse>(null))
                .Where(obj => obj != null).Subscribe(obj =>
            {
                IsIncompleteRegistration = true;
                lastRegisteredUser = obj;
            });

            // Each construction overwrites the FCMMESSAGE entry with an empty list.
            BlobCache.LocalMachine.InsertObject("FCMMESSAGE", new List<NotificationMessage>()).Subscribe();
        }

        /// <summary>
        /// Continues the registration kept under "LASTREGISTERED" on its OTP page.
        /// </summary>
        public void GotoOtpScreen()
        {
            // The ?. conversions pass missing ids on as null instead of throwing.
            HostScreen.Router.Navigate.Execute(new OTPVerificationViewModel(lastRegisteredUser.customerId?.ToString(), lastRegisteredUser.policyNo?.ToString(), lastRegisteredUser)).Subscribe();
        }

        public void setLanguage(string language)
        {
            // Only Android and iOS act here; on other platforms, or when language is null, nothing
            // changes.
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                if (language != null)
                {
                    // Only the exact string "Arabic" selects ar-AE; any other value, including
                    // "ar-AE" itself, becomes en.
                    if (language == "Arabic")
                    {
                        language = "ar-AE";
                    }

                    else
                    {
                        language = "en";
                    }

                    var ci = new CultureInfo(language);
                    AppResources.Culture = ci;
                    DependencyService.Get<ILocalize>().SetLocale(ci);
                    TranslateExtension.setCultureWithString(language);
                    // The chosen culture code is cached under "Language". A new LoginViewModel,
                    // reached through a reset navigation, redraws the screen in that culture.
                    BlobCache.LocalMachine.InsertObject("Language", language).Subscribe(x => { });
                    HostScreen.Router.NavigateAndReset.Execute(new LoginViewModel()).Subscribe();

                }
            }
        }
    }
}
