/*
 * Loads the complaint list and filters it by complaint number or by status text. The constructor
 * fetches the list straight from the complaints manager without caching and stores it in
 * FullComplaints and Complaints. It then sets SearchStringByType from the requested StatusTypes.
 * Two property watchers rebuild FilteredComplaints from FullComplaints whenever SearchString or
 * SearchStringByType changes, each independently, so the most recent change decides what is shown.
 * Selecting an item navigates to its details page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using ReactiveUI.XamForms;
using ReactiveUI;

using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;

using Splat;

using Akavache;
using eServiceXamarinFrontEnd.Resx;

using Rg.Plugins.Popup.Pages;
using eServiceXamarinFrontEnd.Model;
using System.Collections.Generic;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class SuggestionsListViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Returns the view model's unique identifier
        /// </summary>
        /// <value>The URL path segment.</value>
        public string UrlPathSegment
        {
            get { return AppResources.YourSuggestions; }
        }
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// The tap Command.
        /// </summary>
        /// <value>The tap Command.</value>
        public ReactiveCommand<Unit, Unit> ListView_Complaints { get; protected set; }

        /// <summary>
        /// Kept only to pass on to each details page opened from the list.
        /// </summary>
        private bool isPolicyHolder;
        public SuggestionsListViewModel(UserProfile user, bool isHolder, StatusTypes complaintstatustype, IScreen screen = null)
        {
            


            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            isPolicyHolder = isHolder;

            // The task result is emitted once; null or empty lists are dropped, so both
            // collections stay empty and SearchStringByType is never set.
            GetComplaintsNoCache()
                   .ObserveOn(RxApp.MainThreadScheduler)
                                        .Where(items => items != null && items.Count > 0).Subscribe(items =>
     {
         FullComplaints = items;
         Complaints = new ObservableCollection<ComplaintModel>(items);
         // Maps the status type to a text fragment matched against statusText; setting it fires
         // the type filter below. The empty string for All still counts as a change from the
         // initial null. Any other StatusTypes value leaves it unset.
         if (complaintstatustype == StatusTypes.All)
         {
             SearchStringByType = "";
         }
         else if (complaintstatustype == StatusTypes.Escalated)
         {
             SearchStringByType = "Escalated";
         }
         else if (complaintstatustype == StatusTypes.ReOpened)
         {
             SearchStringByType = "Re Opened";
         }


     });
            // WhenAnyValue first emits the initial null, which is skipped; each later non-null
            // selection pushes a new details page. Selecting the same item again raises no change,
            // so it does not navigate twice.
            this.WhenAnyValue(x => x.SelectedComplaint).Subscribe(n =>
        {
            if (n != null)
            {

                HostScreen.Router.Navigate.Execute(new SuggestionsDetailsViewModel(user, isPolicyHolder, n, HostScreen)).Subscribe();
            }
        });

            // WhenAnyValue also emits at subscription time, while FullComplaints is still empty,
            // so FilteredComplaints starts empty.
            this.WhenAnyValue(x => x.SearchString).ObserveOn(RxApp.MainThreadScheduler).Subscribe((searchtext) =>
               {
                   FilteredComplaints = new ObservableCollection<ComplaintModel>(GetFilteredComplaints(searchtext));
               });


            // Starts from the full list, not from the number-filtered one, so it replaces any
            // SearchString result.
            this.WhenAnyValue(x => x.SearchStringByType).ObserveOn(RxApp.MainThreadScheduler).Subscribe((searchtext) =>
                {
                    FilteredComplaints = new ObservableCollection<ComplaintModel>(GetFilteredComplaintsByType(searchtext));
                });
        }
        /// <summary>
        /// Case-insensitive substring match on complaintNo; for example "12" keeps "C-1234". A null
        /// or empty search returns FullComplaints itself.
        /// </summary>
        public List<ComplaintModel> GetFilteredComplaints(string search)
        {
            var returnList = new List<ComplaintModel>();
            if (string.IsNullOrEmpty(search))
            {
                returnList = FullComplaints;
            }
            else
            {
                returnList = FullComplaints.Where(p => p.complaintNo.IndexOf(search, StringComparison.OrdinalIgnoreCase) != -1).ToList();
            }

            return returnList;
        }

        /// <summary>
        /// Same matching on statusText; "Escalated" keeps any status whose text contains
        /// "escalated" in any case.
        /// </summary>
        public List<ComplaintModel> GetFilteredComplaintsByType(string search)
        {
            var returnList = new List<ComplaintModel>();
            if (string.IsNullOrEmpty(search))
            {
                returnList = FullComplaints;
            }
            else
            {
                returnList = FullComplaints.Where(p => p.statusText.IndexOf(search, StringComparison.OrdinalIgnoreCase) != -1).ToList();
            }

            return returnList;
        }
        /// <summary>
        /// Unfiltered source for both filters; replaced as a whole when the fetch succeeds.
        /// </summary>
        List<ComplaintModel> FullComplaints = new List<ComplaintModel>();
        string _searchstring;
        string _searchstringByType;
        public string SearchString { get { return _searchstring; } set { this.RaiseAndSetIfChanged(ref _searchstring, value); } }
        public string SearchStringByType { get { return _searchstringByType; } set { this.RaiseAndSetIfChanged(ref _searchstringByType, value); } }
        ObservableCollection<ComplaintModel> ComplaintList { get; }

        IObservable<List<ComplaintModel>> GetComplaints()
        {

            return
                BlobCache.LocalMachine.GetAndFetchLatest("COMPLAINTS",
                                                            async () => await App.complaintsManager.GetComplaintList(),
                                                            offset => DateTimeOffset.Now - offset > TimeSpan.FromMinutes(0));
        }


        /// <summary>
        /// Wraps the manager's task so it emits its single result when the task completes.
        /// </summary>
        IObservable<List<ComplaintModel>> GetComplaintsNoCache()
        {
            return App.complaintsManager.GetComplaintList().ToObservable();
                                                           
        }

        ObservableCollection<ComplaintModel> _complaints = new ObservableCollection<ComplaintModel>();
        public ObservableCollection<ComplaintModel> Complaints
        {
            get
            {
                return _complaints;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _complaints, value);
            }
        }

        /// <summary>
        /// Rebuilt as a new collection on every filter change rather than edited in place, so bound
        /// views get one property change for the whole list.
        /// </summary>
        ObservableCollection<ComplaintModel> _filteredComplaints = new ObservableCollection<ComplaintModel>();
        public ObservableCollection<ComplaintModel> FilteredComplaints
        {
            get
            {
                return _filteredComplaints;
            }
            set
            {
                
                this.RaiseAndSetIfChanged(ref _filteredComplaints, value);
            }
        }

        ComplaintModel _selectedComplaint;
        public ComplaintModel SelectedComplaint
        {
            get
            {
                return _selectedComplaint;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedComplaint, value);
            }
        }
    }
}
