/*
 * Binds the email entry and submit button to the view model and shows an alert whenever the view
 * model's PasswordError becomes non-empty. The value "Error" gives an invalid-email alert; any
 * other message gives a reset notice, then sets GoBack.
 */
using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage, IViewFor<ForgotPasswordViewModel>
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            // Two-way binding keeps vm.Email and the entry's text in step.
            this.Bind(ViewModel, vm => vm.Email, v => v.Email.Text);

            this.BindCommand(ViewModel, vm => vm.SubmitEmail, v => v.Submit);

            // Null or empty messages are dropped, and handling moves to the main thread because
            // alerts touch the UI.
            this.WhenAnyValue(x => x.ViewModel.PasswordError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(async (message) =>
            {
                if (message == "Error")
                {
                    DisplayAlert("Alert", Resx.AppResources.EnterValidEmailId, Resx.AppResources.Ok);
                }
                else {
                    await DisplayAlert("Alert", Resx.AppResources.PasswordResetMessage, Resx.AppResources.Ok);
                    // Runs only after the reset alert is dismissed, since the awaited alert
                    // completes when the user taps Ok.
                    ViewModel.GoBack = true;
                }

            });        }

        public ForgotPasswordViewModel ViewModel
        {
            get { return (ForgotPasswordViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(ForgotPasswordViewModel), typeof(ForgotPasswordPage), null, BindingMode.OneWay);

        /// <summary>
        /// Non-generic IViewFor access for ReactiveUI; the setter casts, so a value of another type
        /// throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (ForgotPasswordViewModel)value; }
        }
    }

}
