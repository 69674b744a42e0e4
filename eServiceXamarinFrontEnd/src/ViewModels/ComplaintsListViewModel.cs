/*
 * Shows a user's complaints with two text filters that work together, and opens a details screen
 * when one is picked. The constructor fetches the list once without caching and stores it as the
 * full set. It then sets a status filter from the requested status type. Each change to
 * SearchString or SearchStringByType rebuilds FilteredComplaints from the full set on the main
 * thread, applying both filters. Selecting a complaint navigates the host screen's router to a
 * details view model, passing on the user, customer and account values given at construction.
 */
using System;
using System.Linq;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using Akavache;
using Splat;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Model;

using System.Collections.ObjectModel;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ComplaintsListViewModel : ReactiveObject, IRoutableViewModel
    {
        public ComplaintsListViewModel(UserProfile prefetcheduser,string customerID,string acno,bool isHolder,StatusTypes complaintstatustype, IScreen screen = null)
        {
            // Falls back to the IScreen registered in Splat's locator when no screen is passed.
            this.HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            this.isPolicyHolder = isHolder;

            // A null or empty result is dropped, so FullComplaints stays an empty list and both
            // filters yield nothing.
            GetComplaintsNoCache()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)
                .Subscribe((items) =>
                {
                    FullComplaints = items;
                    this.Complaints = new ObservableCollection<ComplaintModel>(items);
                    // Status text is matched as a case-insensitive substring, so "" matches every
                    // complaint. Any other status type leaves SearchStringByType unchanged.
                    // Setting it here fires the SearchStringByType subscription below, which fills
                    // FilteredComplaints.
                    if (complaintstatustype == StatusTypes.All)
                    { this.SearchStringByType = ""; }
                    else if (complaintstatustype == StatusTypes.Escalated)
                    { this.SearchStringByType = "Escalated"; }
                    else if (complaintstatustype == StatusTypes.ReOpened)
                    { this.SearchStringByType = "Re Opened"; }
                });

            this.WhenAnyValue(x => x.SelectedComplaint)
                .Subscribe((n) =>
                {
                    // The null check skips the initial null emission from WhenAnyValue.
                    // RaiseAndSetIfChanged ignores equal values, so picking the same complaint
                    // again does not navigate a second time.
                    if (n != null)
                {
                        HostScreen.Router.Navigate.Execute(new ComplaintDetailsViewModel(prefetcheduser,customerID, acno, isPolicyHolder, n,HostScreen)).Subscribe();
                    }
                });

            this
              .WhenAnyValue(x => x.SearchString)
              .ObserveOn(RxApp.MainThreadScheduler)
              .Subscribe((searchtext) =>
              {
                  this.FilteredComplaints = new
                      ObservableCollection<ComplaintModel>(GetFilteredComplaints(searchtext));
              });



            this
           .WhenAnyValue(x => x.SearchStringByType)
           .ObserveOn(RxApp.MainThreadScheduler)
           .Subscribe((searchtext) =>
           {
               this.FilteredComplaints = new
                   ObservableCollection<ComplaintModel>(GetFilteredComplaintsByType(searchtext));
           });


        }

        /// <summary>
        /// Setting the property fires the type subscription, so FilteredComplaints is rebuilt at
        /// once.
        /// </summary>
        public void FilterBy(string searchstring)
        {
            SearchStringByType = searchstring;

        }

        public List<ComplaintModel> GetFilteredComplaints(string search)
        {
            if (string.IsNullOrEmpty(search)) { search = ""; }
            
            // Keeps complaints whose number contains the search text and whose status contains the
            // type text. For example, search "12" with type "Escalated" keeps number "C-1234" with
            // status "Escalated" and drops it with status "Open".
            var result = this.FullComplaints.Where(p => p.complaintNo.IndexOf(search, 
                                StringComparison.CurrentCultureIgnoreCase) != -1 && p.statusText.IndexOf(SearchStringByType, StringComparison.CurrentCultureIgnoreCase) != -1).ToList();
            return result;
        }

        public List<ComplaintModel> GetFilteredComplaintsByType(string search)
        {
            // Assigning SearchString when it was null raises a change, which also reruns the
            // search subscription and rebuilds FilteredComplaints a second time.
            if (string.IsNullOrEmpty(SearchString)) { SearchString = ""; }

            var result = this.FullComplaints.Where(p => p.statusText.IndexOf(search,
                                StringComparison.CurrentCultureIgnoreCase) != -1 && p.complaintNo.IndexOf(SearchString, StringComparison.CurrentCultureIgnoreCase) != -1).ToList();
            return result;
        }

        private ObservableCollection<ComplaintModel> ComplaintList { get; }

        private List<ComplaintModel> FullComplaints = new List<ComplaintModel>();

        public string UrlPathSegment { get { return AppResources.YourComplaintsText; } }
        public IScreen HostScreen { get; protected set; }

        public ReactiveCommand<Unit, Unit> ListView_Complaints { get; protected set; }
        private bool isPolicyHolder;


        private string _searchstring;
        public string SearchString
        {
            get { return _searchstring; }
            set { this.RaiseAndSetIfChanged(ref _searchstring, value); }
        }

        private string _searchstringByType;
        public string SearchStringByType
        {
            get { return _searchstringByType; }
            set { this.RaiseAndSetIfChanged(ref _searchstringByType, value); }
        }

        #region Akavache caching functions
        IObservable<List<ComplaintModel>> GetComplaints()
        {

            // Akavache's GetAndFetchLatest can emit the cached list first and then the freshly
            // fetched one. The predicate asks for a refetch whenever the cached entry's age is
            // greater than zero.
            return BlobCache.LocalMachine.GetAndFetchLatest(
                "COMPLAINTS",
                async () => await App.complaintsManager.GetComplaintList(),
                offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0));
        }

        IObservable<List<ComplaintModel>> GetComplaintsNoCache()
        {

            // Wraps the manager's task as an observable that emits its single result.
            return App.complaintsManager.GetComplaintList().ToObservable();

        }
        #endregion


        /// <summary>
        /// Starts empty so bindings have a collection before the fetch completes.
        /// </summary>
        private ObservableCollection<ComplaintModel> _complaints = new ObservableCollection<ComplaintModel>();
        public ObservableCollection<ComplaintModel> Complaints
        {
            get { return _complaints; }
            set { this.RaiseAndSetIfChanged(ref _complaints, value); }
        }

        private ObservableCollection<ComplaintModel> _filteredComplaints = new ObservableCollection<ComplaintModel>();
        public ObservableCollection<ComplaintModel> FilteredComplaints
        {
            get { return _filteredComplaints; }
            set { this.RaiseAndSetIfChanged(ref _filteredComplaints, value); }
        }


        private ComplaintModel _selectedComplaint;
        public ComplaintModel SelectedComplaint
        {
            get { return _selectedComplaint; }
            set { this.RaiseAndSetIfChanged(ref _selectedComplaint, value); }
        }


    }
}
