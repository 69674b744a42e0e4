/*
 * Shows a profile as read-only labels, each with an edit link that swaps the label for an editor
 * with save and cancel links. The labels are two-way bound to the NonCustomerProfileViewModel, so
 * a field's Save link copies the editor text into the label, and the binding carries it into the
 * view model. Cancel only restores the label and leaves the view model unchanged. Observers on
 * each editor's Text keep that field's validation message and Save link in step with the input,
 * and observers on the view model turn UpdateError and ShowAlert into dialogs. The page-level Save
 * button runs UpdateProfile and is shown while ShouldSave is true.
 */
namespace eServiceXamarinFrontEnd.Views
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using ReactiveUI;
    using Splat;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using eServiceXamarinFrontEnd.ViewModels;
    using eServiceXamarinFrontEnd.Resx;
    using eServiceXamarinFrontEnd.Constants;
    using SlideOverKit;
    using System.Text.RegularExpressions;
    using System.Globalization;

    public partial class NonCustomerProfilePage : ContentPage, IViewFor<NonCustomerProfileViewModel>
    {
        #region Lifecycle

        public NonCustomerProfilePage()
        {
            // InitializeComponent has to run first because every binding, gesture and observer
            // below refers to controls it creates. The bindings are declared before a ViewModel is
            // set; ReactiveUI binds through the ViewModel property, so they take effect once it is
            // assigned.
            InitializeComponent();

            // Each Bind is two-way and targets the display labels, not the editors. Assigning a
            // label's Text in a Save handler is therefore what moves an edited value into the view
            // model.
            this.Bind(ViewModel, vm => vm.FirstName, v => v.FirstName.Text);
            this.Bind(ViewModel, vm => vm.LastName, v => v.Lastname.Text);
            this.Bind(ViewModel, vm => vm.MobileNumber, v => v.MobileNumber.Text);
            this.Bind(ViewModel, vm => vm.OtherMobileNumber, v => v.OtherMobileNumber.Text);
            this.Bind(ViewModel, vm => vm.EmailID, v => v.Email.Text);
            this.Bind(ViewModel, vm => vm.Address, v => v.Address.Text);
            this.Bind(ViewModel, vm => vm.Timetocall, v => v.Timetocall.Text);
            // The same Save control has its visibility bound to ShouldSave and is the target of
            // the UpdateProfile command below, so the view model decides when the whole profile
            // can be submitted.
            this.Bind(ViewModel, vm => vm.ShouldSave, v => v.Save.IsVisible);

            this.BindCommand(ViewModel, vm => vm.UpdateProfile, v => v.Save); 

            // Every field has the same trio of tappable views: Edit, Cancel and Save. Each
            // recognizer wraps its handler in a parameterless Command, so a tap runs the handler
            // directly on the UI thread.
            this.EditTimetocall.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditTimetocallClicked(); })
            });

            this.CancelTimetocall.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelTimetocallLabelClicked(); })
            });

            this.SaveTimetocall.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveTimetocallLabelClicked(); })
            });

            this.EditLastName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditLastNameClicked(); })
            });

            this.CancelLastName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelLastNameLabelClicked(); })
            });

            this.SaveLastName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveLastNameLabelClicked(); })
            });

            this.EditFirstName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditFirstNameClicked(); })
            });

            this.CancelFirstName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelFirstNameLabelClicked(); })
            });

            this.SaveFirstName.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveFirstNameLabelClicked(); })
            });

            this.EditMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditMobileLabelClicked(); })
            });

            this.SaveMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveMobileLabelClicked(); })
            }); 

            this.CancelMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelMobileLabelClicked(); })
            });

            this.EditOtherMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditOtherMobileLabelClicked(); })
            });

            this.SaveOtherMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveOtherMobileLabelClicked(); })
            });

            // CanceOtherlMobile is the cancel link of the other mobile number, wired like the
            // other cancel links.
            this.CanceOtherlMobile.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelOtherMobileLabelClicked(); })
            });

            this.EditEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditEmailLabelClicked(); })
            });

            this.SaveEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveEmailLabelClicked(); })
            });

            this.CancelEmail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelEmailLabelClicked(); })
            });

            this.EditAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnEditAddressLabelClicked(); })
            });

            this.SaveAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnSaveAddressLabelClicked(); })
            });

            this.CancelAddress.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OnCancelAddressLabelClicked(); })
            });

            // Null and empty messages are filtered out, so only a real error raises an alert.
            // ObserveOn shows the dialog on the main thread whichever thread sets UpdateError. The
            // alert task isn't awaited, so the subscription doesn't wait for it to be dismissed.
            this.WhenAnyValue(x => x.ViewModel.UpdateError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message =>
                {
                    DisplayAlert(AppResources.alert, message, AppResources.Ok);
                }); 

            // Only a true value passes the filter. The handler awaits the confirmation dialog
            // before calling goBack, so the page is left only after the user dismisses the
            // message.
            this.WhenAnyValue(x => x.ViewModel.ShowAlert)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => x)
                .Subscribe(async show =>
                {
                    await DisplayAlert(AppResources.alert, AppResources.ProfileInformationUpdated, AppResources.Ok);
                    ViewModel.goBack();
                });

            // WhenAnyValue emits the editor's current value when it subscribes and again on every
            // change. So the message and Save link are set at construction, and again each time
            // the edit handler copies the label into the editor.
            this.WhenAnyValue(x => x.OtherMobileEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(mobNo =>
                {
                    // When the field is empty, the message is shown and the Save link hidden.
                    if (string.IsNullOrEmpty(mobNo))
                    {
                        OtherMobileNumberValidationMessage.IsVisible = true;
                        SaveOtherMobile.IsVisible = false;
                        OtherMobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                    }
                    else
                    {
                        // A number passes only when it has digits alone, is longer than 10
                        // characters and does not start with "0". So "0123456789012" and
                        // "9876543210" are both rejected, while "91987654321" passes.
                        if (mobNo.Length <= 10 || mobNo.StartsWith("0") || Regex.IsMatch(mobNo, "[^0-9]"))
                        {
                            OtherMobileNumberValidationMessage.IsVisible = true;
                            SaveOtherMobile.IsVisible = false;
                            OtherMobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                        }

                        else
                        {
                            OtherMobileNumberValidationMessage.IsVisible = false;
                            SaveOtherMobile.IsVisible = true;
                        }
                    } 
                });

            // Names are only checked for being non-empty. Any other text, even a single space,
            // hides the message and shows SaveFirstName.
            this.WhenAnyValue(x => x.FirstNameEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(name =>
                {
                    if (string.IsNullOrEmpty(name))
                    {
                        FirstNameValidationMessage.IsVisible = true;
                        SaveFirstName.IsVisible = false;
                        FirstNameValidationMessage.Text = AppResources.fieldvalidationmessage;
                    }
                    else
                    {
                        FirstNameValidationMessage.IsVisible = false;
                        SaveFirstName.IsVisible = true;
                    }
                });

            // Same non-empty check as the first name, driving the last name's message and Save
            // link.
            this.WhenAnyValue(x => x.LastNameEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(name =>
                {
                    if (string.IsNullOrEmpty(name))
                    {
                        LastNameValidationMessage.IsVisible = true;
                        SaveLastName.IsVisible = false;
                        LastNameValidationMessage.Text = AppResources.fieldvalidationmessage;
                    }
                    else
                    { 
                        LastNameValidationMessage.IsVisible = false;
                        SaveLastName.IsVisible = true;
                    }

                });

            // The validation message and Save link of the primary mobile number are driven here,
            // independently of the other mobile number.
            this.WhenAnyValue(x => x.MobileEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(mobNo =>
                {
                    // An empty field shows the message and hides Save, as for the other mobile number.
                    if (string.IsNullOrEmpty(mobNo))
                    {
                        MobileNumberValidationMessage.IsVisible = true;
                        SaveMobile.IsVisible = false;
                        MobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                    }
                    else
                    {
                        // This is the same rule as for the other mobile number. Keep both in step.
                        if (mobNo.Length <= 10 || mobNo.StartsWith("0") || Regex.IsMatch(mobNo, "[^0-9]"))
                        {
                            MobileNumberValidationMessage.IsVisible = true;
                            SaveMobile.IsVisible = false;
                            MobileNumberValidationMessage.Text = AppResources.PhoneNumberValidation;
                        }

                        else
                        {
                            MobileNumberValidationMessage.IsVisible = false;
                            SaveMobile.IsVisible = true; 
                        }
                    }

                });

            // This check toggles SaveEmail.IsEnabled rather than its visibility, and leaves the
            // message's Text as it is. The pattern is matched case-insensitively within 250 ms; a
            // match that runs longer throws RegexMatchTimeoutException instead of returning false.
            this.WhenAnyValue(x => x.EmailEditor.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(email =>
                {
                    // An empty address shows the message and disables SaveEmail.
                    if (string.IsNullOrEmpty(email))
                    {
                        EmailValidationMessage.IsVisible = true;
                        SaveEmail.IsEnabled = false;
                    }
                    else
                    {
                        if (!Regex.IsMatch(email, PatternStrings.emailregexpattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                        {
                            EmailValidationMessage.IsVisible = true;
                            SaveEmail.IsEnabled = false;
                        }
                        else
                        {
                            EmailValidationMessage.IsVisible = false;
                            SaveEmail.IsEnabled = true;
                        }
                    }
                });

        }
        #endregion

        #region Events

        /// <summary>
        /// Seeds the time picker from the label by parsing the same "h:mm tt" en-US form that the
        /// save handler writes; for example, "2:05 PM" gives 14:05. If the label is empty or in
        /// another form, TryParseExact fails and the picker keeps the time it already held.
        /// </summary>
        void  OnEditTimetocallClicked()
        {
            TimetocallEditorView.IsVisible = true;
            EditTimetocall.IsVisible = false;

            DateTime d;

            if (DateTime.TryParseExact(this.Timetocall.Text, "h:mm tt", new CultureInfo("en-US"), DateTimeStyles.None, out d))
            {
                TimeToCallEditor.Time = d.TimeOfDay;
            }


            Timetocall.IsVisible = false;

        }

        /// <summary>
        /// The picker keeps whatever time was chosen. The next edit overwrites it only if the label
        /// text parses.
        /// </summary>
        void OnCancelTimetocallLabelClicked()
        {
            TimetocallEditorView.IsVisible = false;
            EditTimetocall.IsVisible = true;

            Timetocall.IsVisible = true;

        }

        /// <summary>
        /// Writing the label sends the chosen time to the view model's Timetocall through the
        /// binding.
        /// </summary>
        void OnSaveTimetocallLabelClicked()
        {
            TimetocallEditorView.IsVisible = false;
            EditTimetocall.IsVisible = true;

            // Time is a TimeSpan since midnight, so turning its ticks into a DateTime gives day
            // one of year one with that time of day; only the time part is printed. For example,
            // 14:05 becomes "2:05 PM" in the same "h:mm tt" form that the edit handler parses
            // back, with the same en-US culture so that AM and PM are written on any device.
            string time = new DateTime(TimeToCallEditor.Time.Ticks).ToString("h:mm tt", new CultureInfo("en-US"));
            Timetocall.Text = time;
            Timetocall.IsVisible = true;

        }

        /// <summary>
        /// Copying the label into the editor makes each edit start from the bound value and drops
        /// text left by a cancelled edit. The copy also runs the editor's validation observer.
        /// </summary>
        void OnEditFirstNameClicked()
        {
            FirstNameEditorView.IsVisible = true;
            EditFirstName.IsVisible = false;

            FirstNameEditor.Text = FirstName.Text;

            FirstName.IsVisible = false;

        }

        /// <summary>
        /// Cancel only swaps visibility back. The editor keeps the abandoned text until the next
        /// Edit overwrites it, and the label and view model don't change.
        /// </summary>
        void OnCancelFirstNameLabelClicked()
        {
            FirstNameEditorView.IsVisible = false;
            EditFirstName.IsVisible = true;

            FirstName.IsVisible = true;

        }

        /// <summary>
        /// The text isn't checked again here; the validation observer has already hidden
        /// SaveFirstName for empty input. The label assignment is what reaches FirstName in the
        /// view model.
        /// </summary>
        void OnSaveFirstNameLabelClicked()
        {
            FirstNameEditorView.IsVisible = false;
            EditFirstName.IsVisible = true;

            FirstName.Text = FirstNameEditor.Text;
            FirstName.IsVisible = true;

        }

        /// <summary>
        /// Mirrors the first-name edit. The label here is Lastname, and the editor is seeded from
        /// it.
        /// </summary>
        void OnEditLastNameClicked()
        {
            LastNameEditorView.IsVisible = true;
            EditLastName.IsVisible = false;

            LastNameEditor.Text = Lastname.Text;

            Lastname.IsVisible = false;

        }

        void OnCancelLastNameLabelClicked()
        {
            LastNameEditorView.IsVisible = false;
            EditLastName.IsVisible = true;

            Lastname.IsVisible = true;

        }

        /// <summary>
        /// Copying into Lastname updates LastName in the view model through the binding.
        /// </summary>
        void OnSaveLastNameLabelClicked()
        {
            LastNameEditorView.IsVisible = false;
            EditLastName.IsVisible = true;

            Lastname.Text = LastNameEditor.Text;

            Lastname.IsVisible = true;

        }

        /// <summary>
        /// Cancel restores the address label without touching AddressEditor or the bound value.
        /// </summary>
        void OnCancelAddressLabelClicked()
        {
            AddressEditorView.IsVisible = false;
            EditAddress.IsVisible = true;

            Address.IsVisible = true;
        }

        /// <summary>
        /// The address has no validation observer, so nothing here stops an empty editor from
        /// clearing the label and, through it, the bound Address.
        /// </summary>
        void OnSaveAddressLabelClicked()
        {
            AddressEditorView.IsVisible = false;
            EditAddress.IsVisible = true;

            Address.Text = AddressEditor.Text;

            Address.IsVisible = true;
        }

        /// <summary>
        /// Seeds AddressEditor from the current address so the edit starts from the bound value.
        /// </summary>
        void OnEditAddressLabelClicked()
        {
            AddressEditorView.IsVisible = true;
            EditAddress.IsVisible = false;

            AddressEditor.Text = Address.Text;

            Address.IsVisible = false;
        }

        /// <summary>
        /// Cancel leaves Email and EmailID as they were.
        /// </summary>
        void OnCancelEmailLabelClicked()
        {
            EmailEditorView.IsVisible = false;
            EditEmail.IsVisible = true;

            Email.IsVisible = true;
        }

        /// <summary>
        /// Email.Text takes the editor text, which the binding passes on to EmailID.
        /// </summary>
        void OnSaveEmailLabelClicked()
        {
            EmailEditorView.IsVisible = false;
            EditEmail.IsVisible = true;

            Email.Text = EmailEditor.Text;

            Email.IsVisible = true;
        }

        /// <summary>
        /// Copying the address into EmailEditor runs the email pattern check at once. A stored
        /// address that doesn't match shows the message and disables SaveEmail.
        /// </summary>
        void OnEditEmailLabelClicked()
        {
            EmailEditorView.IsVisible = true;
            EditEmail.IsVisible = false;

            EmailEditor.Text = Email.Text;

            Email.IsVisible = false;
        }



        /// <summary>
        /// The order of these steps differs from the other cancel handlers, but the end state is
        /// the same: editor hidden, label and edit link shown.
        /// </summary>
        void OnCancelMobileLabelClicked()
        {
            MobileEditorView.IsVisible = false;
            MobileNumber.IsVisible = true;
            EditMobile.IsVisible = true;
        }

        /// <summary>
        /// The mobile Save link is only visible while the text passes the digits, length and
        /// leading-zero rule, so a number saved here has met it.
        /// </summary>
        void OnSaveMobileLabelClicked()
        {
            MobileEditorView.IsVisible = false;
            EditMobile.IsVisible = true;


            MobileNumber.Text = MobileEditor.Text;
            MobileNumber.IsVisible = true;

        }

        /// <summary>
        /// The editor text is set last, and that still triggers validation. A stored number that
        /// fails the rule shows the message and hides SaveMobile straight away.
        /// </summary>
        void OnEditMobileLabelClicked()
        {
            MobileNumber.IsVisible = false;
            MobileEditorView.IsVisible = true;

            EditMobile.IsVisible = false;

            MobileEditor.Text = MobileNumber.Text;
        }

        void OnCancelOtherMobileLabelClicked()
        {
            OtherMobileEditorView.IsVisible = false;
            OtherMobileNumber.IsVisible = true;
            EditOtherMobile.IsVisible = true;
        }

        /// <summary>
        /// The same flow as the primary number; the label assignment updates OtherMobileNumber in
        /// the view model.
        /// </summary>
        void OnSaveOtherMobileLabelClicked()
        {
            OtherMobileEditorView.IsVisible = false;
            EditOtherMobile.IsVisible = true;

            OtherMobileNumber.Text = OtherMobileEditor.Text;
            OtherMobileNumber.IsVisible = true;
        }

        /// <summary>
        /// Seeding the editor runs the other mobile number's validation, so its Save link shows
        /// only if the existing value passes.
        /// </summary>
        void OnEditOtherMobileLabelClicked()
        {
            OtherMobileNumber.IsVisible = false;
            OtherMobileEditorView.IsVisible = true;

            EditOtherMobile.IsVisible = false;

            OtherMobileEditor.Text = OtherMobileNumber.Text;
        }


        #endregion  

        #region IViewFor implementation

        /// <summary>
        /// The view model is stored in a BindableProperty, so XAML bindings and the typed ViewModel
        /// property share one value. The WhenAnyValue observers above read it through that
        /// property.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(NonCustomerProfileViewModel), typeof(NonCustomerProfilePage));

        public NonCustomerProfileViewModel ViewModel
        {
            get
            {
                return (NonCustomerProfileViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        } 

        /// <summary>
        /// ReactiveUI code that only knows IViewFor reaches the typed property through this member.
        /// The cast throws InvalidCastException for any other view-model type, while null passes
        /// through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (NonCustomerProfileViewModel)value; }
        }

        #endregion
    }
}
