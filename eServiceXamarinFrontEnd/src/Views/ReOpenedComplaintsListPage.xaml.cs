/*
 * Shows a list of reopened complaints whose selected row is bound both ways to the view model's
 * SelectedComplaint. Each new FilteredComplaints value shows or hides the NoRecords element and is
 * loaded into the list on the main thread.
 */
using ReactiveUI;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.ViewModels;
using System;
using Xamarin.Forms;
using System.Reactive.Linq;

namespace eServiceXamarinFrontEnd.Views
{
	public partial class ReOpenedComplaintsListPage : ContentPage , IViewFor<ReOpenedComplaintsListViewModel>
    {
        /// <summary>
        /// Defaults to two-way binding so both ReactiveUI and XAML bindings can assign the view
        /// model.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(ReOpenedComplaintsListViewModel), typeof(ReOpenedComplaintsListPage), null, BindingMode.TwoWay);

        public ReOpenedComplaintsListViewModel ViewModel
        {
            get { return (ReOpenedComplaintsListViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// Non-generic IViewFor access goes through the typed property, so a value of another type
        /// fails the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (ReOpenedComplaintsListViewModel)value; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Clearing the selection also clears SelectedComplaint through the binding, so the
            // same row can be picked again on return.
            ListView_Reopened_Complaints.SelectedItem = null;
        }

        public ReOpenedComplaintsListPage()
        {
            InitializeComponent();

            this.Bind(ViewModel, vm => vm.SelectedComplaint, v => v.ListView_Reopened_Complaints.SelectedItem);

            // Show or hide no records message if there is no search results
            this.WhenAnyValue(x => x.ViewModel.FilteredComplaints)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe((complaints) => {

                    if (complaints.Count == 0)
                    {
                        NoRecords.IsVisible = true;
                    }
                    else
                    {
                        NoRecords.IsVisible = false;
                    }


                    // Resetting to null first makes the list reload even when the same collection
                    // instance is emitted again.
                    ListView_Reopened_Complaints.ItemsSource = null;
                    ListView_Reopened_Complaints.ItemsSource = complaints;
                });
        }
    }
}
