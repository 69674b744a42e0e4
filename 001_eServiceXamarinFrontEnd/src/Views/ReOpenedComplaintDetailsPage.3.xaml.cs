using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReOpenedComplaintDetailsPage : ContentPage, IViewFor<ReOpenedComplaintDetailsViewModel>
    {
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(ReOpenedComplaintDetailsViewModel), typeof(ReOpenedComplaintsListPage), null, BindingMode.TwoWay);

        /// <summary>
        /// Event handlers must return void, so this method is async void and the page cannot await
        /// it.
        /// </summary>
        async void Close_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert(AppResources.alert, string.Format(AppResources.complaint_close_alert, Close.Text),
                                        AppResources.alert_yes, AppResources.alert_no);

            // DisplayAlert returns true only when the user taps the yes button.
            if (result)
            {
                // Awaiting the command's observable waits for it to finish before the handler
                // returns.
                await (ViewModel.Close.Execute(null));
            }

        }
    }
}
