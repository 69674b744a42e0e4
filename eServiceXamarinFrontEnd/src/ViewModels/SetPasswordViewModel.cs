/*
 * Lets a user choose a new password once a reset code has been issued, sending the code, an email
 * or mobile identifier and the password in one request. Submission is enabled only while both
 * password fields are non-blank and equal. A true result resets navigation to the login page,
 * while false shows an error message.
 */
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using System;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class SetPasswordViewModel : ReactiveObject, IRoutableViewModel
    {
        public SetPasswordViewModel(string mobile, string email, string code, IScreen screen = null)
        {
            setPasswordRequest = new SetPasswordRequest();

            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // A null or empty email falls back to the mobile number, so the request's Email field
            // carries whichever identifier was supplied.
            if (email != null && email != "")
            {
                setPasswordRequest.Email = email;
            }
            else
            {
                setPasswordRequest.Email = mobile;
            }
            setPasswordRequest.Code = code;
            var canSubmit = this.WhenAnyValue(
                x => x.Password,
                x => x.ConfirmPassword,
                (pwd, cpwd) =>
                {
                    // This selector runs on every change to either field, clearing any earlier
                    // error and copying the values into the request.
                    PasswordError = "";
                    setPasswordRequest.ConfirmPassword = cpwd;
                    // Both request fields take the confirmation value; because submit stays
                    // disabled unless it equals Password, the password sent matches what was typed
                    // in both boxes.
                    setPasswordRequest.Password = cpwd;


                    // The comparison is ordinal and case-sensitive, so "Abc1" and "abc1" keep the
                    // command disabled.
                    return !string.IsNullOrWhiteSpace(pwd) && !string.IsNullOrWhiteSpace(cpwd) && pwd.Equals(cpwd);
                });

            SubmitPassword = ReactiveCommand.CreateFromTask(async (object _) =>
            {
                return await App.userManager.SetPassword(setPasswordRequest);
            }, canSubmit);

            this.WhenAnyObservable(x => x.SubmitPassword)
            .Subscribe(response =>
            {
                PasswordError = "";
                if (response)
                {
                    HostScreen.Router.NavigateAndReset.Execute(new LoginViewModel()).Subscribe();
                }
                else
                {
                    PasswordError = "Error has occured. Please retry";
                }
            });
        }
        public string UrlPathSegment
        {
            get
            {
                return AppResources.RegisterTitle;
            }
        }
        public ReactiveCommand<object, bool> SubmitPassword { get; protected set; }
        private SetPasswordRequest setPasswordRequest;
        private string _password;
        public string Password
        {
            get { return _password; }
            set { this.RaiseAndSetIfChanged(ref _password, value); }
        }
        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { this.RaiseAndSetIfChanged(ref _confirmPassword, value); }
        }
        private string _passwordError;
        public string PasswordError
        {
            get { return _passwordError; }
            set { this.RaiseAndSetIfChanged(ref _passwordError, value); }
        }
        public IScreen HostScreen { get; protected set; }
    }
}
