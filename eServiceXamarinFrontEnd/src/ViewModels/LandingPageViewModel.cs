/*
 * Chooses the first real screen at startup. It reads the cached login response under "TOKEN" from
 * Akavache and resets navigation to the login screen when there is no access token, or to the home
 * screen when there is one.
 */
using System;
using System.Collections.Generic;
using eServiceXamarinFrontEnd.Model;
using ReactiveUI;
using System.Reactive;
using Akavache;
using Splat;
using System.Reactive.Linq;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class LandingPageViewModel : ReactiveObject, IRoutableViewModel
    {
        public IScreen HostScreen { get; protected set; }


        public ReactiveCommand<Unit, Unit> Logout { get; protected set; }


        public string UrlPathSegment
        {
            
            get { return "Landing Page"; }
        }

        public LandingPageViewModel( IScreen screen = null)
        {
        
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            LoginResponse response = new LoginResponse();

            // A missing "TOKEN" entry becomes an empty LoginResponse instead of an error. The
            // subscription then still runs, and its null access_token sends the user to login.
            var token = BlobCache.LocalMachine.GetObject<LoginResponse>("TOKEN").Catch<LoginResponse, KeyNotFoundException>((ke) =>
            {
                return Observable.Return(response);
            });
            token.Subscribe((x) =>
            {
                if (x.access_token == null)
                {

                    // NavigateAndReset clears the navigation stack, so the user cannot go back to
                    // this landing page.
                    HostScreen.Router.NavigateAndReset.Execute(new LoginViewModel(HostScreen)).Subscribe();
                }
                else
                {
                    HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen, false)).Subscribe();
                }
            });
        }
    }
}
