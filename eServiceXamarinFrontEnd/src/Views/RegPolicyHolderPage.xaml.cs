/*
 * Builds a registration form for policy holders entirely in code and connects it to a
 * RegPolicyHolderViewModel through ReactiveUI. The constructor first calls InitializeComponent to
 * create every control and lay them out, then gives the two autocomplete fields their lists, then
 * binds fields, the register command, the busy state, the error alert and the validation hints.
 * Required-field asterisks are shown on the left or the right depending on the device culture. The
 * view model sits in a bindable property, so assigning it after construction still feeds every
 * binding.
 */
using System;
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.ViewModels;
using Newtonsoft.Json;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Behaviours;
using eServiceXamarinFrontEnd.Resx;
using Syncfusion.SfAutoComplete.XForms;


namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegPolicyHolderPage : ContentPage, IViewFor<RegPolicyHolderViewModel>
    {
        private Label FNameLabel;
        private Label FirstName;
        private Label CustomerIDLabel_Asterisk_left;
        private Label CustomerIDLabel;
        private Label CustomerIDLabel_Asterisk_right;
        private NextKeyEntry CustomerID;
        private Label CustomerIDValidationMessage;
        private Label PolicyNoLabel_Asterisk_left;
        private Label PolicyNoLabel;
        private Label PolicyNoLabel_Asterisk_right;
        private NumericEntry PolicyNo;
        private Label PolicyNoValidationMessage;
        private Label MobNumber_asterisk_left;
        private Label MobNumberLabel;
        private Label MobNumber_asterisk_right;
        private NextKeyEntry Mobile1;
        private Label MobileNoValidationMessage;
        private Label OthrMobNumberLabel;
        private NextKeyEntry Mobile2;
        private Label NationalityLabel_asterisk_left;
        private Label NationalityLabel;
        private Label NationalityLabel_asterisk_right;
        private SfAutoComplete Nationality;
        private Label EmailIdLabel_Asterisk_left;
        private Label EmailIdLabel;
        private Label EmailIdLabel_Asterisk_right;
        private NextKeyEntry Email;
        private Label EmailValidationMessage;
        private Label CityLabel_Asterisk_left;
        private Label CityLabel;
        private Label CityLabel_Asterisk_right;
        private SfAutoComplete City;
        private Label CityValidationMessage;
        private Label BestTimeLabel;
        private TimePicker TimeToCall;
        private StackLayout formlayout;
        /// <summary>
        /// HolderRegister is the composite control that shows the busy spinner, while
        /// registerButton is the plain Button inside it that receives the command.
        /// </summary>
        private ButtonWithBusyIndicator HolderRegister;
        private Button registerButton;

        public RegPolicyHolderPage()
        {
            // Every control field is null until this call assigns it, so it must come before the
            // GetButton call and before any binding that names a control.
            InitializeComponent();
            // BindCommand is given this inner Button rather than the composite control, so this
            // line must run after InitializeComponent and before BindCommand.
            registerButton = ButtonWithBusyIndicator.GetButton(HolderRegister);
            Nationality.DataSource = PatternStrings.Countries;
            City.DataSource = PatternStrings.cities;

            // Wired as on RegNonPolicyHolderPage: fields, command on the inner button, busy state,
            // the error alert and one hint label per validation flag.
            this.OneWayBind(ViewModel, vm => vm.FirstName, v => v.FirstName.Text);
            // These two-way binds send typed text to the view model and push view-model changes
            // back into the controls; FirstName above is one-way because it is only a display
            // label.
            this.Bind(ViewModel, vm => vm.CustomerID, v => v.CustomerID.Text);
            this.Bind(ViewModel, vm => vm.PolicyNo, v => v.PolicyNo.Text);
            this.Bind(ViewModel, vm => vm.Mobile1, v => v.Mobile1.Text);
            this.Bind(ViewModel, vm => vm.Mobile2, v => v.Mobile2.Text);
            this.Bind(ViewModel, vm => vm.Nationality, v => v.Nationality.Text);
            this.Bind(ViewModel, vm => vm.Email, v => v.Email.Text);
            this.Bind(ViewModel, vm => vm.City, v => v.City.Text);
            // The picker's TimeSpan is bound directly, so TimeToCall in the view model has to
            // accept a Time value.
            this.Bind(ViewModel, vm => vm.TimeToCall, v => v.TimeToCall.Time);
            this.BindCommand(ViewModel, vm => vm.HolderRegister, v => v.registerButton);
            // ObserveOn moves each IsLoading change onto the main thread before any control
            // property is touched.
            this.WhenAnyValue(x => x.ViewModel.IsLoading).ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(busy =>
                {
                    HolderRegister.IsBusy = busy;
                    // While busy, every input is disabled so the values cannot change during a
                    // request; FirstName is left out because it is a read-only label.
                    foreach (View input in new View[] { CustomerID, PolicyNo, Mobile1, Mobile2, Nationality, Email, City, TimeToCall })
                        input.IsEnabled = !busy;
                });
            // Null or empty messages are filtered out, so clearing RegisterError in the view model
            // never opens a blank alert.
            this.WhenAnyValue(x => x.ViewModel.RegisterError).Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message => { DisplayAlert(AppResources.alert, message, AppResources.Ok); });
            // A true flag shows the matching red hint under its field; Nationality has no hint
            // label, so it has no flag bound here.
            this.OneWayBind(ViewModel, vm => vm.ValidationerrorCustomerID, v => v.CustomerIDValidationMessage.IsVisible);
            this.OneWayBind(ViewModel, vm => vm.ValidationerrorPolicyNumber, v => v.PolicyNoValidationMessage.IsVisible);
            this.OneWayBind(ViewModel, vm => vm.ValidationerrorMobileNumber, v => v.MobileNoValidationMessage.IsVisible);
            this.OneWayBind(ViewModel, vm => vm.ValidationerrorEmail, v => v.EmailValidationMessage.IsVisible);
            this.OneWayBind(ViewModel, vm => vm.ValidationerrorCity, v => v.CityValidationMessage.IsVisible);

            // One asterisk per required field: the left one for Arabic, the right one otherwise.
            var arabic = DependencyService.Get<ILocalize>().GetLocalCultureInfo().EnglishName.ToLower().Contains("arabic");
            // The test is a lowercase substring match on the culture's English name, so a name
            // such as "Arabic (Saudi Arabia)" gives true and shows the left markers.
            foreach (var asterisk in new[] { CustomerIDLabel_Asterisk_left, PolicyNoLabel_Asterisk_left, MobNumber_asterisk_left, NationalityLabel_asterisk_left, EmailIdLabel_Asterisk_left, CityLabel_Asterisk_left })
                asterisk.IsVisible = arabic;
            foreach (var asterisk in new[] { CustomerIDLabel_Asterisk_right, PolicyNoLabel_Asterisk_right, MobNumber_asterisk_right, NationalityLabel_asterisk_right, EmailIdLabel_Asterisk_right, CityLabel_Asterisk_right })
                asterisk.IsVisible = !arabic;
        }

        /// <summary>
        /// The order of formlayout's children sets the on-screen order of the fields.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Registration";
            BackgroundColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");

            var grey = (Color)Application.Current.Resources["Color_Grey"];
            var smallFont = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            var fieldBackground = Color.FromHex("#F6F6F6");

            // First name
            FNameLabel = new Label { TextColor = grey, Text = Translate("FirstNameLabel") };
            FirstName = new Label();
            var firstNameLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { FNameLabel } },
                    FirstName
                }
            };

            // Customer ID
            CustomerIDLabel_Asterisk_left = CreateAsterisk();
            CustomerIDLabel = new Label { TextColor = grey, Text = Translate("CustomerIDLabel") };
            CustomerIDLabel_Asterisk_right = CreateAsterisk();
            CustomerID = new NextKeyEntry { Placeholder = "Customer ID", Keyboard = Keyboard.Numeric };
            CustomerIDValidationMessage = new Label
            {
                IsVisible = false,
                Text = "Customer ID can't be empty",
                TextColor = Color.Red,
                FontSize = smallFont
            };
            var customerIdLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CustomerIDLabel_Asterisk_left, CustomerIDLabel, CustomerIDLabel_Asterisk_right }
                    },
                    CustomerID,
                    CustomerIDValidationMessage
                }
            };

            // Policy number
            PolicyNoLabel_Asterisk_left = CreateAsterisk();
            PolicyNoLabel = new Label { TextColor = grey, Text = Translate("PolicyNumberLabel") };
            PolicyNoLabel_Asterisk_right = CreateAsterisk();
            PolicyNo = new NumericEntry { Placeholder = Translate("PolicyNumberLabel"), Keyboard = Keyboard.Numeric };
            PolicyNoValidationMessage = new Label
            {
                IsVisible = false,
                Text = Translate("PolicyIdCannotBeEmpty"),
                TextColor = Color.Red,
                FontSize = smallFont
            };
            var policyNoLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { PolicyNoLabel_Asterisk_left, PolicyNoLabel, PolicyNoLabel_Asterisk_right }
                    },
                    PolicyNo,
                    PolicyNoValidationMessage
                }
            };

            // Mobile number
            MobNumber_asterisk_left = CreateAsterisk();
            MobNumberLabel = new Label { TextColor = grey, Text = Translate("MobileNumberLabel") };
            MobNumber_asterisk_right = CreateAsterisk();
            Mobile1 = new NextKeyEntry { Placeholder = Translate("MobileNumberPlaceHolder"), Keyboard = Keyboard.Telephone };
            Mobile1.NextView = null;
            Mobile1.ReturnButton = ReturnButtonType.Next;
            Mobile1.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 12 });
            MobileNoValidationMessage = new Label
            {
                IsVisible = false,
                Text = Translate("PhoneNumberValidation"),
                TextColor = Color.Red,
                FontSize = smallFont
            };
            var mobileLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { MobNumber_asterisk_left, MobNumberLabel, MobNumber_asterisk_right }
                    },
                    Mobile1,
                    MobileNoValidationMessage
                }
            };

            // Other mobile number
            OthrMobNumberLabel = new Label { TextColor = grey, Text = Translate("OtherMobileNumberPlaceHolder") };
            Mobile2 = new NextKeyEntry { Placeholder = Translate("OtherMobileNumberPlaceHolder"), Keyboard = Keyboard.Telephone };
            Mobile2.NextView = null;
            Mobile2.ReturnButton = ReturnButtonType.Next;
            Mobile2.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 12 });
            var otherMobileLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { OthrMobNumberLabel } },
                    Mobile2
                }
            };

            // Nationality
            NationalityLabel_asterisk_left = CreateAsterisk();
            NationalityLabel = new Label { TextColor = grey, Text = Translate("NationalityLabel") };
            NationalityLabel_asterisk_right = CreateAsterisk();
            Nationality = new SfAutoComplete { BackgroundColor = fieldBackground, HeightRequest = 40 };
            var nationalityLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { NationalityLabel_asterisk_left, NationalityLabel, NationalityLabel_asterisk_right }
                    },
                    Nationality
                }
            };

            // Email
            EmailIdLabel_Asterisk_left = CreateAsterisk();
            EmailIdLabel = new Label { TextColor = grey, Text = Translate("EmailLabel") };
            EmailIdLabel_Asterisk_right = CreateAsterisk();
            Email = new NextKeyEntry { Placeholder = Translate("EmailLabel"), Keyboard = Keyboard.Email };
            Email.NextView = null;
            Email.ReturnButton = ReturnButtonType.Next;
            EmailValidationMessage = new Label
            {
                IsVisible = false,
                Text = Translate("EnterValidEmailId"),
                TextColor = Color.Red,
                FontSize = smallFont
            };
            var emailLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { EmailIdLabel_Asterisk_left, EmailIdLabel, EmailIdLabel_Asterisk_right }
                    },
                    Email,
                    EmailValidationMessage
                }
            };

            // City
            CityLabel_Asterisk_left = CreateAsterisk();
            CityLabel = new Label { TextColor = grey, Text = Translate("CityLabel") };
            CityLabel_Asterisk_right = CreateAsterisk();
            City = new SfAutoComplete { Watermark = Translate("CityLabel"), BackgroundColor = fieldBackground };
            City.SetValue(SfAutoComplete.BorderColorProperty, Color.Transparent);
            CityValidationMessage = new Label
            {
                IsVisible = false,
                Text = Translate("CityRequired"),
                TextColor = Color.Red,
                FontSize = smallFont
            };
            var cityLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CityLabel_Asterisk_left, CityLabel, CityLabel_Asterisk_right }
                    },
                    City,
                    CityValidationMessage
                }
            };

            // Best time to call
            BestTimeLabel = new Label { TextColor = grey, Text = Translate("BesttimetocallHolder") };
            TimeToCall = new TimePicker { BackgroundColor = fieldBackground };
            var bestTimeLayout = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { BestTimeLabel } },
                    TimeToCall
                }
            };

            formlayout = new StackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    firstNameLayout,
                    customerIdLayout,
                    policyNoLayout,
                    mobileLayout,
                    otherMobileLayout,
                    nationalityLayout,
                    emailLayout,
                    cityLayout,
                    bestTimeLayout
                }
            };

            // Register button
            HolderRegister = new ButtonWithBusyIndicator
            {
                Text = Translate("RegisterButtonText"),
                WidthRequest = 145,
                HeightRequest = 52
            };
            HolderRegister.ButtonBgColor = Color.FromHex("#008737");
            HolderRegister.ButtonTextColor = Color.FromHex("#FFFFFF");

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(10),
                    Children =
                    {
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            Padding = new Thickness(60, 30, 60, 30),
                            Children = { new Image { Source = ImageSource.FromFile("logo.png") } }
                        },
                        formlayout,
                        new StackLayout
                        {
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            Margin = new Thickness(0, 50, 0, 0),
                            Children = { HolderRegister }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Every marker is created here, so the constructor's culture check is what decides which
        /// side is shown.
        /// </summary>
        private static Label CreateAsterisk()
        {
            // Starts hidden; required markers appear only once something sets IsVisible.
            return new Label { IsVisible = false, Text = "*", TextColor = Color.Red };
        }

        /// <summary>
        /// The value that ProvideValue returns is cast to string, so a non-string result throws
        /// here.
        /// </summary>
        private static string Translate(string key)
        {
            // Resolves the resource key through the XAML markup extension outside XAML, so it is
            // given no service provider.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Keeping the view model in a bindable property means SetValue raises PropertyChanged,
        /// which the WhenAnyValue chains in the constructor observe.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(RegPolicyHolderViewModel), typeof(RegPolicyHolderPage));

        public RegPolicyHolderViewModel ViewModel
        {
            get { return (RegPolicyHolderViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Non-generic IViewFor member so ReactiveUI code that only knows IViewFor can reach the
        /// typed ViewModel of this page.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The cast throws on any object that is not a RegPolicyHolderViewModel; null passes
            // through unchanged.
            set { ViewModel = (RegPolicyHolderViewModel)value; }
        }
    }
}
