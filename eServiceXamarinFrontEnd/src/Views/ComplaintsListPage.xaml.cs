/*
 * Shows a list of complaints from a ComplaintsListViewModel, keeping the search box and selected
 * item bound to the view model and redrawing the list each time its filtered collection changes.
 * Tapping the filter section opens a FilterSelectionPage popup that is given the last chosen
 * filter. The popup's choice comes back as a MessagingCenter message, which the page records and
 * turns into a FilterBy call on the view model. These subscriptions are added in OnAppearing and
 * removed in OnDisappearing, so filter messages are handled only while the page is shown.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using eServiceXamarinFrontEnd.Resx;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintsListPage : ContentPage, IViewFor<ComplaintsListViewModel>
    {
        public ComplaintsListPage()
        {
            InitializeComponent();

            // Both bindings are two-way, so typing in the search box or picking a row updates the
            // view model, and changes in the view model update the controls.
            this.Bind(ViewModel, vm => vm.SearchString, v => v.SearchString.Text);
            this.Bind(ViewModel, vm => vm.SelectedComplaint, v => v.ListView_Complaints.SelectedItem);

            this.WhenAnyValue(x => x.ViewModel.FilteredComplaints).ObserveOn(RxApp.MainThreadScheduler).Subscribe(complaints =>
            {
                // An empty collection shows the NoRecords placeholder instead of a blank list.
                if (complaints.Count == 0)
                {
                    NoRecords.IsVisible = true;
                }
                else
                {
                    NoRecords.IsVisible = false;
                }

                // Setting ItemsSource to null first makes the ListView rebuild even when the same
                // collection instance is emitted again, since assigning an equal value to a
                // bindable property raises no change.
                ListView_Complaints.ItemsSource = null;
                ListView_Complaints.ItemsSource = complaints;
            });

            FilterSection.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await OnFilterClickedAsync();
                }),
            });
        }

        /// <summary>
        /// Holds the enum's default value until a filter message arrives, and is handed to the
        /// popup on each open.
        /// </summary>
        FilterSelectionPage.Filters currentFilter;

        private async Task OnFilterClickedAsync()
        {
            await PopupNavigation.PushAsync(new FilterSelectionPage(currentFilter), true);
        }

        /// <summary>
        /// Storing ViewModel as a bindable property means SetValue raises PropertyChanged, which
        /// WhenAnyValue observes.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(
                nameof(ViewModel),
                typeof(ComplaintsListViewModel),
                typeof(ComplaintsListPage));

        public ComplaintsListViewModel ViewModel
        {
            get { return (ComplaintsListViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The cast throws InvalidCastException if an object of another type is assigned
            // through IViewFor.
            set { ViewModel = (ComplaintsListViewModel)value; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Because SelectedItem is bound, this also clears SelectedComplaint in the view model.
            ListView_Complaints.SelectedItem = null;

            // "All" passes an empty string to FilterBy, while the other messages pass localized
            // status text from AppResources.
            MessagingCenter.Subscribe<FilterSelectionPage>(this, "All", obj =>
            {
                currentFilter = FilterSelectionPage.Filters.All;
                ViewModel.FilterBy("");
            });

            MessagingCenter.Subscribe<FilterSelectionPage>(this, "Initiated", obj =>
            {
                currentFilter = FilterSelectionPage.Filters.Initiated;
                ViewModel.FilterBy(AppResources.Initiated);
            });

            MessagingCenter.Subscribe<FilterSelectionPage>(this, "Escalated", obj =>
            {
                currentFilter = FilterSelectionPage.Filters.Escalated;
                ViewModel.FilterBy(AppResources.Escalated);
            });

            MessagingCenter.Subscribe<FilterSelectionPage>(this, "Closed", obj =>
            {
                currentFilter = FilterSelectionPage.Filters.Closed;
                ViewModel.FilterBy(AppResources.Closed);
            });

            MessagingCenter.Subscribe<FilterSelectionPage>(this, "ReOpened", obj =>
            {
                currentFilter = FilterSelectionPage.Filters.ReOpened;
                ViewModel.FilterBy(AppResources.Reopened);
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<FilterSelectionPage>(this, "All");
            MessagingCenter.Unsubscribe<FilterSelectionPage>(this, "Initiated");
            MessagingCenter.Unsubscribe<FilterSelectionPage>(this, "Escalated");
            MessagingCenter.Unsubscribe<FilterSelectionPage>(this, "Closed");
            MessagingCenter.Unsubscribe<FilterSelectionPage>(this, "ReOpened");
            // Also removes any "Signout", "Language" and "Profile" subscriptions from SideMenuPage
            // held for this page.
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Signout");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Language");
            MessagingCenter.Unsubscribe<SideMenuPage>(this, "Profile");

            base.OnDisappearing();
        }
    }
}
