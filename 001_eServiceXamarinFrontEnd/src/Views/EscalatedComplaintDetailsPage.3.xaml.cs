using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.ViewModels;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Helper;
using eServiceXamarinFrontEnd.Controls;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using eServiceXamarinFrontEnd.Resx;
using Plugin.Media.Abstractions;
using eServiceXamarinFrontEnd.Views;
using System.Net.Http;
using eServiceXamarinFrontEnd.Extensions;
using System.IO;
using Plugin.Media;
using Plugin.FilePicker.Abstractions;

namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EscalatedComplaintDetailsPage : ContentPage, IViewFor<EscalatedComplaintDetailsViewModel>
	{
		public EscalatedComplaintDetailsViewModel ViewModel { get; set; }

		/// <summary>
		/// ViewModelProperty is registered but the ViewModel property stores to a plain field, so
		/// bindings don't update it.
		/// </summary>
		public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
			"ViewModel",
			typeof(EscalatedComplaintDetailsViewModel),
			typeof(EscalatedComplaintDetailsPage),
			default(EscalatedComplaintDetailsViewModel),
			BindingMode.TwoWay, null, null, null, null);

		/// <summary>
		/// Being async void, any exception thrown by Close.Execute escapes to the UI thread instead
		/// of the caller.
		/// </summary>
		async void Button_Close_Clicked_(object sender, EventArgs e)
		{
			// Nothing happens on "no": DisplayAlert returns true only for the accept button
			// (alert_yes). The prompt text is built by inserting the Close control's current text
			// into complaint_close_alert.
			if (await DisplayAlert(AppResources.alert, String.Format(AppResources.complaint_close_alert, Close.Text), AppResources.alert_yes, AppResources.alert_no))
				await ViewModel.Close.Execute();
		}
	}
}
