/*
 * Holds the change-password form and sends its three fields to the user manager when Save runs.
 * Save is enabled only while every field has non-whitespace text. Each response either shows the
 * server's message through Error and ErrorText, or clears the form and raises ShowAlert.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Splat;
using System.Reactive.Linq;
using Xamarin.Forms;
using System.Reactive;
using eServiceXamarinFrontEnd.Model;
using Akavache;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ChangePasswordViewModel : ReactiveObject, IRoutableViewModel
    {
        public ReactiveCommand<object, ChangePasswordResponse> Save { get; protected set; }


        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Comes from localized resources, so the segment follows the current resource culture.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return AppResources.ChangePasswordText;
            }
        }

        public ChangePasswordViewModel(IScreen screen = null)
        {

            // An explicit screen wins; otherwise the IScreen registered with Splat's locator is
            // used.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Emits again whenever any of the three fields changes, so Save's enabled state tracks
            // the form live.
            var canSave = this.WhenAnyValue(
                x => x.OldPassword,
                x => x.NewPassword,
                x => x.ConfirmPassword,
                (oldpwd, newpwd, cnfrmpwd) => 
                    (!string.IsNullOrWhiteSpace(oldpwd)
                    && !string.IsNullOrWhiteSpace(newpwd)
                    && !string.IsNullOrWhiteSpace(cnfrmpwd))
            );


            // The command cannot run while canSave is false. Matching of new and confirmation
            // passwords is left to updatePassword, which receives all three values.
            Save = ReactiveCommand.CreateFromTask<object, ChangePasswordResponse>
            (
                      async _ => await App.userManager.updatePassword(OldPassword, NewPassword, ConfirmPassword),canSave
            );

                    // Invoke 'Save' and see what we received.
            // Note: WhenAnyObservable on an ReactiveCommand means "subscribe to
            // the stream yielded when the command is executing".
            this.WhenAnyObservable(x => x.Save)
                .Subscribe(response =>
            {

                // Reset first so a later success flips ShowAlert from false to true again;
                // RaiseAndSetIfChanged raises only on a real change, so without it a second
                // success would show no alert.
                ShowAlert = false;
                // A null message counts as success; any non-null text, even empty, is treated as
                // an error.
                if (response.message != null)
                {
                    ErrorText = response.message;
                    Error = true;
                }
                else
                {
                    ShowAlert = true;
                    ErrorText = "";
                    Error = false;
                    // Clearing to "" also turns canSave false, since empty strings count as
                    // whitespace, so Save disables itself until the form is refilled.
                    OldPassword = "";
                    NewPassword = "";
                    ConfirmPassword = "";
                }
            });
        }

        string _oldpassword;
        public string OldPassword
        {
            get { return _oldpassword; }
            set
            {
                this.RaiseAndSetIfChanged(ref _oldpassword, value);
            }
        }

        string _newpassword;
        public string NewPassword
        {
            get { return _newpassword; }
            set
            {
                this.RaiseAndSetIfChanged(ref _newpassword, value);
            }
        }

        string _confirmpassword;
        public string ConfirmPassword
        {
            get { return _confirmpassword; }
            set
            {
                this.RaiseAndSetIfChanged(ref _confirmpassword, value);
            }
        }

        bool _error;
        public bool Error
        {
            get { return _error; }
            set
            {
                this.RaiseAndSetIfChanged(ref _error, value);
            }
        }

        string _errorText;
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                this.RaiseAndSetIfChanged(ref _errorText, value);
            }
        }

        bool _showAlert;
        public bool ShowAlert
        {
            get { return _showAlert; }
            set
            {
                this.RaiseAndSetIfChanged(ref _showAlert, value);
            }
        }
    }
}
