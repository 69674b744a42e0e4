/*
 * Page for entering a one-time code, wired to OTPVerificationViewModel through ReactiveUI. The
 * text entry binds two-way to OTPNo, two buttons run the view model's next and resend commands,
 * and a non-empty OtpError is shown as an alert. The view model lives in a bindable property
 * exposed through IViewFor, which the constructor's bindings read.
 */
using System;
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ReactiveUI;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.ViewModels;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTPVerificationPage : ContentPage, IViewFor<OTPVerificationViewModel>
    {
        public OTPVerificationPage()
        {
            InitializeComponent();

            // The named XAML controls exist only after InitializeComponent, so every binding must
            // come after it.
            this.Bind(ViewModel, vm => vm.OTPNo, v => v.OTPNo.Text);
            this.BindCommand(ViewModel, vm => vm.OTPNext, v => v.OTPNext);
            this.BindCommand(ViewModel, vm => vm.ResendOTP, v => v.ResendOTP);


            // Null or empty messages are filtered out, so clearing OtpError shows nothing;
            // ObserveOn moves the alert onto the UI thread whichever thread set the error.
            this.WhenAnyValue(x => x.ViewModel.OtpError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message => DisplayAlert("Alert", message, "OK"));
        }

        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(OTPVerificationViewModel), typeof(OTPVerificationPage), null, BindingMode.OneWay);

        public OTPVerificationViewModel ViewModel
        {
            get
            {
                return (OTPVerificationViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // A non-null value of another type makes this cast throw InvalidCastException.
            set { ViewModel = (OTPVerificationViewModel)value; }
        }
    }
}
