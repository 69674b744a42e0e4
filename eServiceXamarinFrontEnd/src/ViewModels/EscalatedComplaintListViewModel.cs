/*
 * Lists the user's complaints filtered to the escalated status and opens the details page for the
 * one the user picks. The constructor fetches the full list once and keeps it in FullComplaints
 * and Complaints. It then sets SearchStringByType to the localized escalated text, and that change
 * drives a second subscription that rebuilds FilteredComplaints from FullComplaints. A third
 * subscription watches SelectedComplaint and navigates to an EscalatedComplaintDetailsViewModel
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using ReactiveUI;
using Splat;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class EscalatedComplaintListViewModel : ReactiveObject, IRoutableViewModel
    {
        string _searchstringByType;
        List<ComplaintModel> FullComplaints = new List<ComplaintModel>();
        ComplaintModel _selectedComplaint;
        ObservableCollection<ComplaintModel> _complaints = new ObservableCollection<ComplaintModel>();
		ObservableCollection<ComplaintModel> _filteredComplaints = new ObservableCollection<ComplaintModel>();
        public IScreen HostScreen { get; protected set; }

        public EscalatedComplaintListViewModel(IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // A null or empty result is dropped, which leaves FullComplaints empty and
            // SearchStringByType null, so FilteredComplaints stays empty.
            GetComplaintsNoCache().ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)
                .Subscribe(items =>
                {
                   
                    FullComplaints = items;
                    Complaints = new ObservableCollection<ComplaintModel>(items);
                    SearchStringByType = AppResources.Escalated;
                });

			// The null check skips the initial null value that WhenAnyValue emits on subscription,
			// so no filtering happens before data loads.
			this.WhenAnyValue(x => x.SearchStringByType)
				.Where(searchstring => searchstring != null)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(searchtext => {
					FilteredComplaints = new ObservableCollection<ComplaintModel>(GetFilteredComplaintsByType(searchtext));
				});

            this.WhenAnyValue(x => x.SelectedComplaint)
                .Subscribe(n => {
                    // RaiseAndSetIfChanged ignores setting the same complaint again, so picking
                    // the item that is already selected does not navigate a second time.
                    if (n != null)
                    {
                            HostScreen.Router.Navigate.Execute(new EscalatedComplaintDetailsViewModel(n, HostScreen)).Subscribe();
                    }
                });
        }

      
        #region IRoutableViewModel implementation


        public string UrlPathSegment
        {
            get { return AppResources.EscalatedComplaints; }
        }


        #endregion

        private IObservable<List<ComplaintModel>> GetComplaintsNoCache()
        {
            // Each view model instance requests the whole list again, with no local cache in
            // between.
            return App.complaintsManager.GetComplaintList().ToObservable();
        }

		
		public ObservableCollection<ComplaintModel> Complaints
        {
			get { return _complaints; }
			set { this.RaiseAndSetIfChanged(ref _complaints, value); }
		}
		public ObservableCollection<ComplaintModel> FilteredComplaints
        {
			get { return _filteredComplaints; }
			set { this.RaiseAndSetIfChanged(ref _filteredComplaints, value); }
		}
		/// <summary>
		/// Keeps complaints whose statusText contains the search text, ignoring case. With search
		/// "Escalated", a statusText of "ESCALATED" matches, and a null or empty statusText never
		/// does.
		/// </summary>
		public List<ComplaintModel> GetFilteredComplaintsByType(string search)
        {
			var filteredcomplaints = new List<ComplaintModel>();
			if (string.IsNullOrEmpty(search))
            {
				// A null or empty search returns the FullComplaints list itself, not a copy; the
				// caller wraps it in a new collection.
				filteredcomplaints = FullComplaints;
			}else {
				filteredcomplaints = FullComplaints.Where(p => !string.IsNullOrEmpty(p.statusText) && p.statusText.IndexOf(search, StringComparison.OrdinalIgnoreCase) != -1).ToList();
			}
			return filteredcomplaints;
		}
		public string SearchStringByType
        {
			get { return _searchstringByType; }
			set { this.RaiseAndSetIfChanged(ref _searchstringByType, value); }
		}
		public ComplaintModel SelectedComplaint
        {
			get { return _selectedComplaint; }
			set { this.RaiseAndSetIfChanged(ref _selectedComplaint, value); }
		}
    }
}
