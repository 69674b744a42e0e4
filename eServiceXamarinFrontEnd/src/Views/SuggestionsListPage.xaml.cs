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
	
	
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class SuggestionsListPage : Xamarin.Forms.ContentPage, ReactiveUI.IViewFor<SuggestionsListViewModel>, ReactiveUI.IViewFor {
		
		public SuggestionsListPage() {
			this.InitializeComponent();
			ReactiveUI.PropertyBindingMixins.Bind<ViewModels.SuggestionsListViewModel, Views.SuggestionsListPage, string, string>(this, ViewModel, vm => vm.SearchString, v => v.SearchString.Text);
			ReactiveUI.PropertyBindingMixins.Bind<ViewModels.SuggestionsListViewModel, Views.SuggestionsListPage, eServiceXamarinFrontEnd.Model.ComplaintModel, object>(this, ViewModel, vm => vm.SelectedComplaint, v => v.ListView_Complaints.SelectedItem);

			System.ObservableExtensions.Subscribe(System.Reactive.Linq.Observable.ObserveOn(this.WhenAnyValue(x => x.ViewModel.FilteredComplaints), ReactiveUI.RxApp.MainThreadScheduler), 
				(System.Action<System.Collections.ObjectModel.ObservableCollection<eServiceXamarinFrontEnd.Model.ComplaintModel>>)((complaints) => {
				if (complaints.Count == 0)
				{
					NoRecords.IsVisible = true;
				}
				else
				{
					NoRecords.IsVisible = false;
				}

				ListView_Complaints.ItemsSource = null;
				ListView_Complaints.ItemsSource = complaints;
			}));

		}
		
		private async void OnFilterClicked() {
            await base.DisplayActionSheet("Filter", "Cancel", null, new string[] { "Resolved", "In Progress", "Initiated" });
        }    	

		public static readonly Xamarin.Forms.BindableProperty ViewModelProperty = Xamarin.Forms.BindableProperty.Create("ViewModel", typeof(eServiceXamarinFrontEnd.ViewModels.SuggestionsListViewModel), typeof(Views.SuggestionsListPage), null, Xamarin.Forms.BindingMode.OneWay);

		public eServiceXamarinFrontEnd.ViewModels.SuggestionsListViewModel ViewModel {
			get {
				return ((eServiceXamarinFrontEnd.ViewModels.SuggestionsListViewModel)(this.GetValue(Views.SuggestionsListPage.ViewModelProperty)));
			}
			set {
				this.SetValue(Views.SuggestionsListPage.ViewModelProperty, value);
			}
		}

		object ReactiveUI.IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = ((eServiceXamarinFrontEnd.ViewModels.SuggestionsListViewModel)(value));
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			this.ListView_Complaints.SelectedItem = null;
		}
    }
}
