/*
 * Xamarin.Forms page for entering a one-time password: ReactiveUI binds the ViewModel's OTP text
 * and its two commands to the page's controls, and shows an alert whenever the ViewModel's
 * OtpError turns non-empty. The ViewModel lives in a bindable property, so the typed and IViewFor
 * accessors share one value.
 */
namespace eServiceXamarinFrontEnd.Views {
    using System;
    using System.IO;
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System.Reactive.Linq;
    using ReactiveUI;
    using System.Reactive;
    using Splat;
    using eServiceXamarinFrontEnd.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordOTPView : ContentPage, IViewFor<ForgotPasswordOTPViewModel> {
        /// <summary>
        /// Backing store for ViewModel; BindingMode.OneWay means changes flow only from the source
        /// into this property.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(ForgotPasswordOTPViewModel), typeof(ForgotPasswordOTPView), default(ForgotPasswordOTPViewModel), BindingMode.OneWay);

        public ForgotPasswordOTPView()
        {
            // Must run first, because it creates the named controls OTPNo, OTPNext and ResendOTP
            // that the bindings below refer to.
            this.InitializeComponent();

            this.Bind(ViewModel, vm => vm.OTPNo, v => v.OTPNo.Text);
            this.BindCommand(ViewModel, vm => vm.OTPNext, v => v.OTPNext);
            this.BindCommand(ViewModel, vm => vm.ResendOTP, v => v.ResendOTP);

            // The message is moved to the main thread before DisplayAlert, since the alert touches
            // the UI. Null and empty messages are dropped, so clearing the error shows nothing.
            this.WhenAnyValue(x => x.ViewModel.OtpError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message =>
                {
                    DisplayAlert("Alert", message, "OK");
                });
        }

        public ForgotPasswordOTPViewModel ViewModel
        {
            // Returns null until a ViewModel is assigned, because the property's default value is
            // null.
            get { return (ForgotPasswordOTPViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // Throws InvalidCastException if given a non-ForgotPasswordOTPViewModel object.
            set { ViewModel = (ForgotPasswordOTPViewModel)value; }
        }
    }
}
