/*
 * Registration form page for someone without a policy. It binds its entry fields and a time picker
 * to the view model, wires a register button to the view model's command, and reacts to the view
 * model's loading flag, error message and per-field validation flags. It fills the city and
 * nationality auto-complete boxes with suggestion lists, and the nationality choice decides which
 * city list is offered. It also places the required-field asterisks on the left or right of each
 * label according to the device culture. Every control used comes from XAML, so
 * InitializeComponent has to run before any of this wiring.
 */
#region

using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Syncfusion.SfAutoComplete.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RegNonPolicyHolderPage : ContentPage, IViewFor<RegNonPolicyHolderViewModel> {
        /// <summary>
        /// Inner button of the NonHolderRegister control. It is set once in the constructor so
        /// BindCommand can attach the register command to a plain Button.
        /// </summary>
        private readonly Button registerButton;

        /// <summary>
        /// The view model is held in a bindable property so that the WhenAnyValue observers below
        /// fire when it is assigned after construction.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create<RegNonPolicyHolderPage, RegNonPolicyHolderViewModel> (x => x.ViewModel, null,
                BindingMode.OneWay);

        /// <summary>
        /// The observers below all start from the ViewModel property, so they begin reporting once
        /// a view model is assigned after construction.
        /// </summary>
        public RegNonPolicyHolderPage() {
            InitializeComponent ();
         	// The culture comes from the platform ILocalize service and is applied to
         	// AppResources, so later resource strings such as the alert title and OK text use it.
         	// The same culture picks the label layout further down.
         	var culture = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
            AppResources.Culture = culture; 
            DependencyService.Get<ILocalize>().SetLocale(culture);
            // Sets the keyboard "next" order FirstName → MobileNo → OMobileNo → Email → City.
            // Nationality is not part of this chain.
            FirstName.NextView = MobileNo;
            MobileNo.NextView = OMobileNo;
            OMobileNo.NextView = Email;
            Email.NextView = City;
            // Must run before BindCommand below, which needs this button instance.
            registerButton = NonHolderRegister.GetButton ();

            // Two-way bindings between view model properties and control values. TimeTOCall binds
            // to the picker's Time rather than to Text.
            this.Bind (ViewModel, vm => vm.FirstName, v => v.FirstName.Text);
            this.Bind (ViewModel, vm => vm.MobileNo, v => v.MobileNo.Text);
            this.Bind (ViewModel, vm => vm.OMobileNo, v => v.OMobileNo.Text);
            this.Bind(ViewModel, vm => vm.Nationality, v => v.Nationality.Text);
            this.Bind (ViewModel, vm => vm.Email, v => v.Email.Text);
            this.Bind (ViewModel, vm => vm.TimeTOCall, v => v.TimeTOCall.Time);

            // The button runs NonHolderRegister and follows that command's ability to execute.
            this.BindCommand (ViewModel, vm => vm.NonHolderRegister, v => v.registerButton);

            // While IsLoading is true, the register control shows as busy and the inputs are
            // disabled; they are enabled again when it turns false. The change is moved to the
            // main thread because it touches controls.
            this.WhenAnyValue (x => x.ViewModel.IsLoading)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (busy => {
                    NonHolderRegister.IsBusy = busy;
                    Nationality.IsEnabled = !busy;
                    FirstName.IsEnabled = !busy;
                    MobileNo.IsEnabled = !busy;
                    Email.IsEnabled = !busy;
                    FirstName.IsEnabled = !busy;
                    City.IsEnabled = !busy;
                    NonHolderRegister.IsEnabled = !busy;
                    OMobileNo.IsEnabled = !busy;
                    TimeTOCall.IsEnabled = !busy;
                });


            // Null and empty messages are filtered out, so clearing the error never raises an
            // alert. Any other message is shown in a modal alert.
            this.WhenAnyValue (x => x.ViewModel.RegisterError)
                .Where (message => message != null && message.Length > 0)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (message => { DisplayAlert (AppResources.alert, message, AppResources.Ok); });

            // Each validation flag shows or hides the message label for its own field.
            this.WhenAnyValue (x => x.ViewModel.ValidationerrorFirstName)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (shouldShow => { FnameValidationMessage.IsVisible = shouldShow; });
            this.WhenAnyValue (x => x.ViewModel.ValidationerrorMobileNumber)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (shouldShow => { MobileNumberValidationMessage.IsVisible = shouldShow; });
            this.WhenAnyValue (x => x.ViewModel.ValidationerrorEmail)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (shouldShow => { EmailValidationMessage.IsVisible = shouldShow; });
            this.WhenAnyValue (x => x.ViewModel.ValidationerrorCity)
                .ObserveOn (RxApp.MainThreadScheduler)
                .Subscribe (shouldShow => { CityValidationMessage.IsVisible = shouldShow; });

            // Both boxes suggest from fixed PatternStrings lists. SuggestAppend shows the list and
            // also completes the typed text inline.
            City.DataSource = PatternStrings.cities;
            City.SuggestionBoxPlacement = SuggestionBoxPlacement.Bottom;
            City.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

			Nationality.DataSource = PatternStrings.Countries;
            Nationality.SuggestionBoxPlacement = SuggestionBoxPlacement.Bottom;
            Nationality.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            // A selected city is copied into the view model as a string. Null selections are
            // skipped.
            this.WhenAnyValue(x => x.City.SelectedValue).Where(city => city != null)
             .ObserveOn(RxApp.MainThreadScheduler)
             .Subscribe(city => { ViewModel.City = city.ToString(); });

 			// After a nationality is picked, the city suggestions are swapped. Only the exact,
 			// case-sensitive text "Saudi Arabia" restores the city list. Picking any other country
 			// gives City an empty list, so the user types the city freely. The chosen nationality
 			// is then stored in the view model.
 			this.WhenAnyValue(x => x.Nationality.SelectedValue).Where(nationality => nationality != null)
             .ObserveOn(RxApp.MainThreadScheduler)
             .Subscribe(nationality => {
					if (nationality.ToString() != "Saudi Arabia"){
						City.DataSource = new List<String> ();
					} 
					else{
						City.DataSource = PatternStrings.cities;
					}
					ViewModel.Nationality = nationality.ToString();
			 });
             // Pushes typed city text to the view model, which covers values not picked from the
             // list. This handler and the SelectedValue observer both write ViewModel.City, so the
             // one that fires last wins.
             City.ValueChanged += (object sender, Syncfusion.SfAutoComplete.XForms.ValueChangedEventArgs args) => {
                ViewModel.City = args.Value;
            };

           
            // Arabic is detected by looking for "arabic" in the culture's lower-cased English
            // name; for example, "Arabic (Saudi Arabia)" matches. Each required label has a left
            // and a right asterisk view, and exactly one of each pair is made visible. This branch
            // aligns labels to the end and shows the left asterisk.
            if (culture.EnglishName.ToLower ().Contains ("arabic")) {
                FNameLabel.HorizontalOptions = LayoutOptions.End;
                FName_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                FName_Asterisk_left.IsVisible = true;
                FName_Asterisk_right.IsVisible = false;

                MobNumberLabel.HorizontalOptions = LayoutOptions.End;
                MobNumber_asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                MobNumber_asterisk_left.IsVisible = true;
                MobNumber_asterisk_right.IsVisible = false;
                OthrMobNumberLabel.HorizontalOptions = LayoutOptions.EndAndExpand;

                NationalityLabel.HorizontalOptions = LayoutOptions.End;
                NationalityLabel_asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                NationalityLabel_asterisk_left.IsVisible = true;
                NationalityLabel_asterisk_right.IsVisible = false;

                EmailIdLabel.HorizontalOptions = LayoutOptions.End;
                EmailIdLabel_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                EmailIdLabel_Asterisk_left.IsVisible = true;
                EmailIdLabel_Asterisk_right.IsVisible = false;

                CityLabel.HorizontalOptions = LayoutOptions.End;
                CityLabel_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                CityLabel_Asterisk_left.IsVisible = true;
                CityLabel_Asterisk_right.IsVisible = false;

                BestTimeLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            } else {
                // Any other culture aligns labels to the start and shows the right asterisk.
                FNameLabel.HorizontalOptions = LayoutOptions.Start;
                FName_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
                FName_Asterisk_left.IsVisible = false;
                FName_Asterisk_right.IsVisible = true;

                MobNumberLabel.HorizontalOptions = LayoutOptions.Start;
                MobNumber_asterisk_left.HorizontalOptions = LayoutOptions.Start;
                MobNumber_asterisk_left.IsVisible = false;
                MobNumber_asterisk_right.IsVisible = true;
                OthrMobNumberLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                NationalityLabel.HorizontalOptions = LayoutOptions.Start;
                NationalityLabel_asterisk_left.HorizontalOptions = LayoutOptions.Start;
                NationalityLabel_asterisk_left.IsVisible = false;
                NationalityLabel_asterisk_right.IsVisible = true;

                EmailIdLabel.HorizontalOptions = LayoutOptions.Start;
                EmailIdLabel_Asterisk_left.HorizontalOptions = LayoutOptions.Start;
                EmailIdLabel_Asterisk_left.IsVisible = false;
                EmailIdLabel_Asterisk_right.IsVisible = true;

                CityLabel.HorizontalOptions = LayoutOptions.Start;
                CityLabel_Asterisk_left.HorizontalOptions = LayoutOptions.Start;
                CityLabel_Asterisk_left.IsVisible = false;
                CityLabel_Asterisk_right.IsVisible = true;

                BestTimeLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            }
        }
        /// <summary>
        /// Reads and writes go through the bindable property, so assigning a view model raises the
        /// change notification that the WhenAnyValue chains watch.
        /// </summary>
        public RegNonPolicyHolderViewModel ViewModel
        {
            get { return (RegNonPolicyHolderViewModel)GetValue (ViewModelProperty); }
            set { SetValue (ViewModelProperty, value); }
        }
        /// <summary>
        /// Untyped IViewFor access used by ReactiveUI. A value of any type other than
        /// RegNonPolicyHolderViewModel throws an InvalidCastException in the setter, while null
        /// passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (RegNonPolicyHolderViewModel)value; }
        }
	}
}
