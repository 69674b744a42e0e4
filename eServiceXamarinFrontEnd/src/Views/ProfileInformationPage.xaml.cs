/*
 * Shows a customer's profile and lets the user edit the mobile number, other mobile number, email
 * and address in place. The constructor binds the display labels two-way to
 * ProfileInformationViewModel, wires each field's Edit, Save and Cancel labels to tap handlers,
 * and subscribes to the view model's UpdateError and ShowAlert to raise alerts. Every field
 * follows the same cycle: Edit copies the label text into an editor and swaps which views are
 * visible, Save copies the editor text back into the label, and Cancel only restores visibility.
 * Text-change subscriptions validate the other-mobile and email editors and gate their save
 * controls. Sending the profile goes through the UpdateProfile command bound to the Save button,
 * whose visibility follows ShouldSave.
 */
using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Resx;
using System.Text.RegularExpressions;
using eServiceXamarinFrontEnd.Constants;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileInformationPage : ContentPage, IViewFor<ProfileInformationViewModel>
    {
        /// <summary>
        /// Stores the view model in the Xamarin.Forms property system; no default value is given,
        /// so ViewModel is null until something assigns it.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(ProfileInformationViewModel), typeof(ProfileInformationPage));

        public ProfileInformationViewModel ViewModel
        {
            get { return (ProfileInformationViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Untyped access used by ReactiveUI; the setter casts, so assigning an object of any other
        /// type throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }
            set
            {
                ViewModel = (ProfileInformationViewModel)value;
            }
        }

        public ProfileInformationPage()
        {
            InitializeComponent();

            // ReactiveUI's Bind is two-way, so when the Save handlers below write a label's Text,
            // the new value also flows back into the matching view-model property.
            this.Bind(ViewModel, vm => vm.CustomerID, v => v.CustomerID.Text);
            this.Bind(ViewModel, vm => vm.FirstName, v => v.FirstName.Text);
            this.Bind(ViewModel, vm => vm.NationalID, v => v.NationalID.Text);

            // Mobile Number
            this.Bind(ViewModel, vm => vm.MobileNumber, v => v.MobileNumber.Text);

            // Other Mobile Number
            this.Bind(ViewModel, vm => vm.OtherMobileNumber, v => v.OtherMobileNumber.Text);

            // EmailID
            this.Bind(ViewModel, vm => vm.EmailID, v => v.Email.Text);

            // Address
            this.Bind(ViewModel, vm => vm.Address, v => v.Address.Text);

            // ShouldSave
            this.Bind(ViewModel, vm => vm.ShouldSave, v => v.Save.IsVisible);

            // UpdateProfile
            this.BindCommand(ViewModel, vm => vm.UpdateProfile, v => v.Save);

            // Edit button
            EditMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // Opens the mobile number editor; the Save and Cancel labels below close it
                    // again.
                    this.OnEditMobileLabelClicked();
                }),
            });

            // Alert if the update failed
            this.WhenAnyValue(x => x.ViewModel.UpdateError)
                             .Where(message => message != null && message.Length > 0)
                             .ObserveOn(RxApp.MainThreadScheduler)
                             .Subscribe((message) =>
            {
                // The pipeline above passes only non-null, non-empty messages and moves to the
                // main thread before the UI alert is shown; the returned task is not awaited.
                this.DisplayAlert(AppResources.alert, message, AppResources.Ok);
            });

            // Message/Alert if value is updated
            this.WhenAnyValue(x => x.ViewModel.ShowAlert)
                             .ObserveOn(RxApp.MainThreadScheduler)
                             .Where(x => x)
                             .Subscribe(async (show) =>
            {
                // The Where(x => x) filter means only a change to true gets here; awaiting the
                // alert keeps navigation from starting until the user dismisses it.
                await this.DisplayAlert(AppResources.alert, AppResources.ProfileInformationUpdated, AppResources.Ok);
                // Runs only after the alert closes, so the user always sees the confirmation
                // before the page is left.
                ViewModel.goBack();
            });

            // Save button
            SaveMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnSaveMobileLabelClicked();
                }),
            });

            // Cancel
            CancelMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnCancelMobileLabelClicked();
                }),
            });

            // Edit button
            EditOtherMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnEditOtherMobileLabelClicked();
                }),
            });


            // Save button
            SaveOtherMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // Reachable only while SaveOtherMobile is visible, which the OtherMobileEditor
                    // text subscription allows only for a valid number.
                    this.OnSaveOtherMobileLabelClicked();
                }),
            });

            // Cancel
            CanceOtherlMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // Cancel label for the other mobile number, used under its existing name.
                    this.OnCancelOtherMobileLabelClicked();
                }),
            });


            // On Text Change of OtherMobileEditor
            this.WhenAnyValue(x => x.OtherMobileEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe((mobNo) =>
            {
                // An empty or null entry shows the validation message and hides the Save label.
                if (string.IsNullOrEmpty(mobNo))
                {
                    // Shows the message as soon as the editor is cleared, so a blank value can
                    // never be saved.
                    OtherMobileNumberValidationMessage.IsVisible = true;
                    SaveOtherMobile.IsVisible = false;
                    OtherMobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                    return;
                }

                // The pattern matches any single non-digit, so IsMatch being true means the text
                // holds a forbidden character; "+254712345678" fails because of the "+" even
                // though it is long enough.
                Regex telFormat = new Regex("[^0-9]");

                // A number is accepted only when it has digits alone, is longer than 10 characters
                // and does not start with "0". For example "0712345678" is rejected on both counts,
                // while "254712345678" (12 digits) shows the Save label.
                if (mobNo.Length <= 10 || mobNo.StartsWith("0") || telFormat.IsMatch(mobNo))
                {
                    OtherMobileNumberValidationMessage.IsVisible = true;
                    SaveOtherMobile.IsVisible = false;
                    OtherMobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                }
                else
                {
                    OtherMobileNumberValidationMessage.IsVisible = false;
                    // This branch is the only place in the subscription that makes SaveOtherMobile
                    // visible again.
                    SaveOtherMobile.IsVisible = true;
                }
            });

            // On Text Change of EmailEditor
            this.WhenAnyValue(x => x.EmailEditor.Text)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe((email) =>
            {
				// Unlike the other mobile number, the email save control is disabled rather than
				// hidden, and the message text is left as it is.
				if(string.IsNullOrEmpty(email)) {
                    EmailValidationMessage.IsVisible = true;
                    SaveEmail.IsEnabled = false;
                } else {
					// The match ignores case and is limited to 250 ms; a match that runs longer
					// throws RegexMatchTimeoutException instead of returning a result.
					if(!Regex.IsMatch(email, PatternStrings.emailregexpattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250))) {
						EmailValidationMessage.IsVisible = true;
						SaveEmail.IsEnabled = false;
					} else {
                        EmailValidationMessage.IsVisible = false;
                        SaveEmail.IsEnabled = true;
					}
                }
            });

            // Edit button
            EditEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnEditEmailLabelClicked();
                }),
            });


            // Save button
            SaveEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnSaveEmailLabelClicked();
                }),
            });

            // Cancel
            CancelEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnCancelEmailLabelClicked();
                }),
            });

            // Edit button
            EditAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnEditAddressLabelClicked();
                }),
            });


            // Save button
            SaveAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnSaveAddressLabelClicked();
                }),
            });

            // Cancel
            CancelAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    this.OnCancelAddressLabelClicked();
                }),
            });
        }

        /// <summary>
        /// Leaves Address.Text untouched, so nothing reaches the view model; the discarded editor
        /// text is overwritten the next time Edit runs.
        /// </summary>
        private void OnCancelAddressLabelClicked()
        {
            AddressEditorView.IsVisible = false;
            EditAddress.IsVisible = true;
            Address.IsVisible = true;
        }

        /// <summary>
        /// Writing Address.Text pushes the edited value to the view model through the two-way
        /// binding; the text is copied as entered, with no check.
        /// </summary>
        private void OnSaveAddressLabelClicked()
        {
            AddressEditorView.IsVisible = false;
            EditAddress.IsVisible = true;
            Address.Text = AddressEditor.Text;
            Address.IsVisible = true;
        }

        /// <summary>
        /// Seeds the editor with the value currently shown, so editing starts from the bound
        /// address rather than from earlier unsaved text.
        /// </summary>
        private void OnEditAddressLabelClicked()
        {
            AddressEditorView.IsVisible = true;
            EditAddress.IsVisible = false;
            AddressEditor.Text = Address.Text;
            Address.IsVisible = false;
        }

        /// <summary>
        /// Same cancel pattern as the address: only visibility changes, and the displayed email
        /// stays as it was.
        /// </summary>
        private void OnCancelEmailLabelClicked()
        {
            EmailEditorView.IsVisible = false;
            EditEmail.IsVisible = true;
            Email.IsVisible = true;
        }

        /// <summary>
        /// Reached only through SaveEmail, which the EmailEditor subscription enables only when the
        /// text matches the email pattern.
        /// </summary>
        private void OnSaveEmailLabelClicked()
        {
            EmailEditorView.IsVisible = false;
            EditEmail.IsVisible = true;
            Email.Text = EmailEditor.Text;
            Email.IsVisible = true;
        }

        /// <summary>
        /// Setting EmailEditor.Text here also fires the email validation subscription, so the
        /// message and SaveEmail state match the current value at once.
        /// </summary>
        private void OnEditEmailLabelClicked()
        {
            EmailEditorView.IsVisible = true;
            EditEmail.IsVisible = false;
            EmailEditor.Text = Email.Text;
            Email.IsVisible = false;
        }

        /// <summary>
        /// Restores the read-only mobile display and leaves MobileNumber.Text and the view model
        /// unchanged.
        /// </summary>
        private void OnCancelMobileLabelClicked()
        {
            MobileEditorView.IsVisible = false;
            MobileNumber.IsVisible = true;
            EditMobile.IsVisible = true;
        }

        /// <summary>
        /// Copies whatever MobileEditor holds into the label, and from there through the binding
        /// into the view model's MobileNumber.
        /// </summary>
        private void OnSaveMobileLabelClicked()
        {
            MobileEditorView.IsVisible = false;
            EditMobile.IsVisible = true;
            MobileNumber.Text = MobileEditor.Text;
            MobileNumber.IsVisible = true;
        }

        /// <summary>
        /// Hides the label before the editor is filled; the editor then starts from the value that
        /// was displayed.
        /// </summary>
        private void OnEditMobileLabelClicked()
        {
            MobileNumber.IsVisible = false;
            MobileEditorView.IsVisible = true;
            EditMobile.IsVisible = false;
            MobileEditor.Text = MobileNumber.Text;
        }

        /// <summary>
        /// Cancelling leaves OtherMobileNumber.Text, and so the view model, unchanged.
        /// </summary>
        private void OnCancelOtherMobileLabelClicked()
        {
            OtherMobileEditorView.IsVisible = false;
            OtherMobileNumber.IsVisible = true;
            EditOtherMobile.IsVisible = true;
        }

        /// <summary>
        /// The copied text has already passed the digit, length and leading-zero checks, because
        /// SaveOtherMobile is visible only for such values.
        /// </summary>
        private void OnSaveOtherMobileLabelClicked()
        {
            OtherMobileEditorView.IsVisible = false;
            EditOtherMobile.IsVisible = true;
            OtherMobileNumber.Text = OtherMobileEditor.Text;
            OtherMobileNumber.IsVisible = true;
        }

        /// <summary>
        /// Filling OtherMobileEditor runs the validation subscription, so an existing number of 10
        /// characters or fewer shows the message and keeps Save hidden.
        /// </summary>
        private void OnEditOtherMobileLabelClicked()
        {
            OtherMobileNumber.IsVisible = false;
            OtherMobileEditorView.IsVisible = true;
            EditOtherMobile.IsVisible = false;
            OtherMobileEditor.Text = OtherMobileNumber.Text;
        }
    }
}
