/*
 * Connects the settings page's controls to a SettingsViewModel through ReactiveUI. The constructor
 * fills the language picker, binds the three switches and the picker selection both ways to view
 * model properties, wires Save to UpdateSettings, and shows dialogs on the main thread when
 * ShowAlert or UpdateError change.
 */
using System;
using System.Collections.Generic;
using ReactiveUI;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Splat;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage, IViewFor<SettingsViewModel>
    {
        /// <summary>
        /// Backs ViewModel as a bindable property, one-way by default, so it can be set from XAML
        /// or bindings.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(SettingsViewModel), typeof(SettingsPage), null, BindingMode.OneWay);

        public SettingsViewModel ViewModel
        {
            get { return (SettingsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Untyped access used by ReactiveUI; setting an object that is not a SettingsViewModel
        /// throws an invalid cast.
        /// </summary>
        object IViewFor.ViewModel { get { return ViewModel; } set { ViewModel = (SettingsViewModel)value; } }

        public SettingsPage()
        {
            InitializeComponent();
            // The picker items are these literal strings, so NotificationLanguage must equal one
            // of them for a selection to show.
            var languages = new List<string> { "Arabic", "English" };
            NotifyLanguage.ItemsSource = languages;

            this.Bind(ViewModel, vm => vm.GetSms, v => v.GetSms.IsToggled);
            this.Bind(ViewModel, vm => vm.GetEmail, v => v.GetEmail.IsToggled);
            this.Bind(ViewModel, vm => vm.GetPushUps, v => v.GetPushUps.IsToggled);

            this.Bind(ViewModel, vm => vm.NotificationLanguage, v => v.NotifyLanguage.SelectedItem);
            this.BindCommand(ViewModel, vm => vm.UpdateSettings, v => v.Save);

            // Only true values raise the alert.
            this.WhenAnyValue(x => x.ViewModel.ShowAlert)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => x == true)
                .Subscribe(async show =>
                {
                    await DisplayAlert(Resx.AppResources.alert, Resx.AppResources.SettingsUpdated, Resx.AppResources.Ok);
                });

            // Null or empty errors are dropped before switching to the main thread, and the
            // alert's task is not awaited.
            this.WhenAnyValue(x => x.ViewModel.UpdateError)
                .Where(message => message != null && message.Length > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(message => { DisplayAlert(Resx.AppResources.alert, message, Resx.AppResources.Ok); });

        }
    }
}
