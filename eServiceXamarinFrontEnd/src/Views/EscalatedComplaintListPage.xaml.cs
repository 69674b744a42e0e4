/*
 * Shows the view model's escalated complaints in a list and keeps the list's selected item in step
 * with SelectedComplaint. Each new FilteredComplaints collection replaces the list's items on the
 * main thread and shows a no-records indicator when it is empty.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Model;
 
namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class EscalatedComplaintListPage : ContentPage, IViewFor<EscalatedComplaintListViewModel> {
		
		public static readonly BindableProperty ViewModelProperty =
			BindableProperty.Create("ViewModel", typeof(EscalatedComplaintListViewModel), typeof(EscalatedComplaintListPage), default(EscalatedComplaintListViewModel), BindingMode.OneWay);

		public EscalatedComplaintListViewModel ViewModel {
			get { return (EscalatedComplaintListViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (EscalatedComplaintListViewModel)value; }
		}

		public EscalatedComplaintListPage ()
		{
			InitializeComponent ();

			this.Bind(ViewModel, vm => vm.SelectedComplaint, v => v.ListView_Escalated_Complaints.SelectedItem);

			// Fires whenever ViewModel or its FilteredComplaints changes, and UI updates must run
			// on the main thread.
			this.WhenAnyValue(x => x.ViewModel.FilteredComplaints)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(complaints =>
                    {
						if (complaints.Count == 0) {
							NoRecords.IsVisible = true;
						} else {
							NoRecords.IsVisible = false;
						}
						// Clearing first makes the list reload even when the same collection
						// instance is assigned again.
						this.ListView_Escalated_Complaints.ItemsSource =null;
                        this.ListView_Escalated_Complaints.ItemsSource = complaints;
                    });

			
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Clearing the selection lets the same complaint be picked again after returning, and
			// the binding passes null back to SelectedComplaint.
			ListView_Escalated_Complaints.SelectedItem = null;
		}
	}
}
