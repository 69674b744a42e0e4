using System;
using System.Reactive;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Views {
    public partial class SuggestionsDetailsPage : ContentPage, IViewFor<SuggestionsDetailsViewModel>, IActivatable {

        // Just use BindableProperty.Create to make a "dependency property" in Xamarin.Forms
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(SuggestionsDetailsViewModel), typeof(SuggestionsDetailsPage),
                null, BindingMode.OneWay);

       

        /// <summary>
        /// Handler for the close control; async void so the confirmation dialog can be awaited
        /// without blocking the UI thread. Exceptions from the close command are not caught here.
        /// </summary>
        async void OnClose(object sender, EventArgs args) {
            // The prompt embeds the close control's current text into the localized message.
            if (await DisplayAlert(AppResources.alert, string.Format(AppResources.suggestion_close_alert,Close.Text), AppResources.alert_yes, AppResources.alert_no))
            {
                // Runs only when the user answers yes; a no or dismissed dialog leaves the case
                // open.
                await ViewModel.Close.Execute(null);
            }
        }

     



    }
}
