/*
 * Lets a user type a new password twice and submit it. The two entry fields are bound both ways to
 * the view model's Password and ConfirmPassword, and the Submit control runs its SubmitPassword
 * command. Any non-empty PasswordError the view model publishes is shown as an alert. The view
 * model is held in a bindable property, so it can be assigned after construction.
 */
using System;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Splat;
using eServiceXamarinFrontEnd.Resx;
using System.IO;
using Akavache;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI.XamForms;
using SlideOverKit;
using System.Reactive.Subjects;
using ModernHttpClient;
using System.Net.Http;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPasswordPage : ContentPage, IViewFor<SetPasswordViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, which starts as null until a view model is assigned.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
           BindableProperty.Create(propertyName: "ViewModel", returnType: typeof(SetPasswordViewModel),
               declaringType: typeof(SetPasswordPage), defaultValue: default(SetPasswordViewModel), defaultBindingMode: BindingMode.TwoWay);

        public SetPasswordPage()
        {
            InitializeComponent();
            this.Bind(ViewModel, vm => vm.Password, v => v.Password.Text);
            this.Bind(ViewModel, vm => vm.ConfirmPassword, v => v.ConfirmPassword.Text);
            this.BindCommand(ViewModel, vm => vm.SubmitPassword, v => v.Submit);
            // A refused password is told in an alert, as the OTP page tells its errors.
            this.WhenAnyValue(x => x.ViewModel.PasswordError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message => DisplayAlert("Alert", message, "OK"));
            this.Password.NextView = this.ConfirmPassword;

        }

        public SetPasswordViewModel ViewModel
        {
            get { return (SetPasswordViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // A null passes this cast, but any object that is not a SetPasswordViewModel throws
            // InvalidCastException.
            set { ViewModel = (SetPasswordViewModel)value; }
        }
    }
}
