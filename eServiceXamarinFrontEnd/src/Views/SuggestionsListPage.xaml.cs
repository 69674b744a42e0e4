namespace eServiceXamarinFrontEnd.Views {
	using System;
	using System.IO;
	using System.Net.Http.Headers;
	using System.Reactive.Linq;
	using System.Runtime;
	using System.Runtime.CompilerServices;
	using eServiceXamarinFrontEnd;
	using eServiceXamarinFrontEnd.Controls;
	using eServiceXamarinFrontEnd.Model;
	using eServiceXamarinFrontEnd.Resx;
	using eServiceXamarinFrontEnd.ViewModels;
	using eServiceXamarinFrontEnd.Views;
	using Plugin.FilePicker;
	using Plugin.FilePicker.Abstractions;
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using Akavache;
	using ModernHttpClient;
	using Newtonsoft.Json;
	using ReactiveUI;
	using SlideOverKit;
	using Splat;
	using Syncfusion.SfAutoComplete.XForms;
	using Syncfusion.SfRating.XForms;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SuggestionsListPage : ContentPage, IViewFor<SuggestionsListViewModel> {
		
		public SuggestionsListPage() {
			InitializeComponent();
			this.Bind(ViewModel, vm => vm.SearchString, v => v.SearchString.Text);
			this.Bind(ViewModel, vm => vm.SelectedComplaint, v => v.ListView_Complaints.SelectedItem);

			// Results are moved to the main thread because the handler changes controls.
			this.WhenAnyValue(x => x.ViewModel.FilteredComplaints).ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(complaints => {
				if (complaints.Count == 0)
				{
					NoRecords.IsVisible = true;
				}
				else
				{
					NoRecords.IsVisible = false;
				}

				// Clearing first makes the list rebuild even when the same collection instance
				// comes back, because assigning an identical reference raises no change.
				ListView_Complaints.ItemsSource = null;
				ListView_Complaints.ItemsSource = complaints;
			});

		}
		
		private async void OnFilterClicked() {
            await DisplayActionSheet("Filter", "Cancel", null, new string[] { "Resolved", "In Progress", "Initiated" });
        }    	

		public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(SuggestionsListViewModel), typeof(SuggestionsListPage), null, BindingMode.OneWay);

		public SuggestionsListViewModel ViewModel {
			get {
				return (SuggestionsListViewModel)GetValue(ViewModelProperty);
			}
			set {
				SetValue(ViewModelProperty, value);
			}
		}

		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (SuggestionsListViewModel)value;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Clearing the selection lets the same row be chosen again after returning to this
			// page. Through the two-way bind, it also clears SelectedComplaint.
			ListView_Complaints.SelectedItem = null;
		}
    }
}
