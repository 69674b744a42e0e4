/*
 * Sets up a password-change form and connects it to its view model with ReactiveUI, all inside the
 * constructor. The three entries and the status label are two-way bound, and the save button is
 * bound to the view model's Save command. A success alert appears whenever the view model's
 * ShowAlert becomes true. Label and asterisk placement depends on the device culture. The bindings
 * watch the page's ViewModel property, so they connect once a view model is assigned.
 */
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class ChangePasswordPage : ContentPage, IViewFor<ChangePasswordViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel. Its default mode is OneWayToSource, so a XAML binding on
        /// this property pushes the page's value out to the source.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(ChangePasswordViewModel), typeof(ChangePasswordPage), default(ChangePasswordViewModel), BindingMode.OneWayToSource);

        public ChangePasswordViewModel ViewModel
        {
            get { return (ChangePasswordViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// Untyped entry point that ReactiveUI uses; the cast throws if the value is some other
        /// view model type.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (ChangePasswordViewModel)value; }
        }
        public ChangePasswordPage()
        {
            InitializeComponent();
            var localeService = DependencyService.Get<ILocalize>();
            localeService.GetLocalCultureInfo();

            // Links the entries in the order old, new, confirm.
            OldPassword.NextView = NewPassword;
            NewPassword.NextView = ConfirmPassword;

            this.Bind(ViewModel, vm => vm.OldPassword, v => v.OldPassword.Text);
            this.Bind(ViewModel, vm => vm.NewPassword, v => v.NewPassword.Text);
            this.Bind(ViewModel, vm => vm.ConfirmPassword, v => v.ConfirmPassword.Text);
            // The status label is visible only while the view model's Error is true.
            this.Bind(ViewModel, vm => vm.Error, v => v.Status.IsVisible);
            this.Bind(ViewModel, vm => vm.ErrorText, v => v.Status.Text);
            this.BindCommand(ViewModel, vm => vm.Save, v => v.Save);

            // Only true values pass the filter. The alert is marshalled to the main thread because
            // DisplayAlert touches the UI. ShowAlert must change again before the alert can fire
            // again.
            this.WhenAnyValue(x => x.ViewModel.ShowAlert)
                .Where(x => x == true)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe((show) =>
                {
                    DisplayAlert(AppResources.alert, AppResources.ChangePasswordSuccessText, AppResources.Ok);
                });

            // Example: "Arabic (Egypt)" lowercases to a string containing "arabic" and takes the
            // first branch; "English (United States)" takes the else branch.
            string cultureName = DependencyService.Get<ILocalize>().GetLocalCultureInfo().EnglishName;
            if (cultureName.ToLower().Contains("arabic"))
            {
                // For each of the three fields, the label moves to the end, the left asterisk is
                // shown and expanded, and the right asterisk is hidden.
                OldPasswordText.HorizontalOptions = LayoutOptions.End;
                OldPasswordText_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                OldPasswordText_Asterisk_left.IsVisible = true;
                OldPasswordText_Asterisk_right.IsVisible = false;

                NewPasswordText.HorizontalOptions = LayoutOptions.End;
                NewPasswordText_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                NewPasswordText_Asterisk_left.IsVisible = true;
                NewPasswordText_Asterisk_right.IsVisible = false;

                ConfirmPasswordText.HorizontalOptions = LayoutOptions.End;
                ConfirmPasswordText_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
                ConfirmPasswordText_Asterisk_left.IsVisible = true;
                ConfirmPasswordText_Asterisk_right.IsVisible = false;
            }
            else
            {
                // This mirrors the branch above: labels sit at the start and only the right
                // asterisks are shown.
                OldPasswordText.HorizontalOptions = LayoutOptions.Start;
                OldPasswordText_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
                OldPasswordText_Asterisk_left.IsVisible = false;
                OldPasswordText_Asterisk_right.IsVisible = true;

                NewPasswordText.HorizontalOptions = LayoutOptions.Start;
                NewPasswordText_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
                NewPasswordText_Asterisk_left.IsVisible = false;
                NewPasswordText_Asterisk_right.IsVisible = true;

                ConfirmPasswordText.HorizontalOptions = LayoutOptions.Start;
                ConfirmPasswordText_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
                ConfirmPasswordText_Asterisk_left.IsVisible = false;
                ConfirmPasswordText_Asterisk_right.IsVisible = true;
            }

        }
    }
}
