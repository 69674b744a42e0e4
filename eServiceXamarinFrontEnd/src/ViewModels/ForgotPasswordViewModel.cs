using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    /// <summary>
    /// Forgot Password  ViewModel, it has a ReactiveCommand which when executed , will get the Task to 
    /// ForgotPasswordNewFlow method which will send Email to reset password or Mobile OTP for the change 
    /// password.
    /// Once the ReactiveCommand has been executed successfully this will return a response object
    /// and navigate to the OTP page for a mobile request
    /// </summary>
    public class ForgotPasswordViewModel : ReactiveObject, IRoutableViewModel
    {
        private ForgotPasswordRequest forgotPasswordRequest;

        public ForgotPasswordViewModel(IScreen screen = null)
        {
            forgotPasswordRequest = new ForgotPasswordRequest();
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // The selector runs each time Email changes. It clears the old error, copies the value
            // into the request, and allows submission only when the address is not blank.
            var canSubmit = this.WhenAnyValue(x => x.Email, (em) =>
            {
                PasswordError = "";
                forgotPasswordRequest.Email = em;
                return !string.IsNullOrWhiteSpace(em);
            });

            SubmitEmail = ReactiveCommand.CreateFromTask(async (object _) =>
            {
                return await App.userManager.ForgotPasswordNewFlow(forgotPasswordRequest);
            }, canSubmit);

            // Runs only on a completed call. A reply with no error message is treated as success,
            // and its referrer decides what happens next.
            this.WhenAnyObservable(x => x.SubmitEmail).Subscribe(response =>
            {
                PasswordError = "";

                if (String.IsNullOrEmpty(response.errormessage))
                {

                    // A "Web" referrer means a reset link was sent by e-mail, so the page stays
                    // open and shows "Success".
                    if (response.referrer == "Web")
                    {
                        PasswordError = "Success";
                    }

                    // A "Mobile" referrer moves to the code-entry page and clears the stack,
                    // carrying the e-mail and mobile number from the response.
                    if (response.referrer == "Mobile")
                    {
                        HostScreen.Router.NavigateAndReset.Execute(new ForgotPasswordOTPViewModel(response.email, response.mobileno)).Subscribe();
                    }
                }
                else
                {
                    PasswordError = "Error";
                }
            });
            //Once the "GoBack" property value is set to true,
            //this observable will navigate the page back to the previous View
            this.WhenAnyValue(x => x.GoBack).DistinctUntilChanged().Where(x => x == true).Subscribe(response =>
            {
                
                HostScreen.Router.NavigateBack.Execute().Subscribe();
            });
        }

        public string UrlPathSegment
        {
            get
            {
                return AppResources.ForgotPasswordTitle;
            }
        }
        public ReactiveCommand<object, ForgotPasswordResponse> SubmitEmail { get; protected set; }

        private string _email;
        public string Email
        {
            get { return _email; }
            set { this.RaiseAndSetIfChanged(ref _email, value); }
        }
        private string _passwordError;
        public string PasswordError
        {
            get { return _passwordError; }
            set { this.RaiseAndSetIfChanged(ref _passwordError, value); }
        }
        private bool _goback;
        public bool GoBack
        {
            get { return _goback; }
            set { this.RaiseAndSetIfChanged(ref _goback, value); }
        }
       
        public IScreen HostScreen { get; protected set; }
    }

}
