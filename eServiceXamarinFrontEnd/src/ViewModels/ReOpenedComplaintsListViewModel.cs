/*
 * Lists the user's complaints filtered to the reopened status and opens a
 * ReOpenedComplaintDetailsViewModel for the selected one, passing along the customerID given to
 * the constructor. One uncached fetch fills FullComplaints and Complaints. Setting
 * SearchStringByType to the localized reopened text then makes the filter subscription rebuild
 * FilteredComplaints. Selection is watched separately and triggers navigation.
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
    public class ReOpenedComplaintsListViewModel : ReactiveObject, IRoutableViewModel
    {
        string _searchstringByType;
        List<ComplaintModel> FullComplaints = new List<ComplaintModel>();
        ComplaintModel _selectedComplaint;
        ObservableCollection<ComplaintModel> _complaints = new ObservableCollection<ComplaintModel>();
		ObservableCollection<ComplaintModel> _filteredComplaints = new ObservableCollection<ComplaintModel>();
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// customerID plays no part in fetching; it is only handed to each details view model
        /// created on selection.
        /// </summary>
        public ReOpenedComplaintsListViewModel(string customerID, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Only a non-empty result replaces the data; otherwise the lists and the filter stay
            // as they were.
            GetComplaintsNoCache().ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)
                .Subscribe(items =>
                {
                   
                    FullComplaints = items;
                    Complaints = new ObservableCollection<ComplaintModel>(items);
                    SearchStringByType = AppResources.Reopened;
                });

			// With no null check, the initial null value is filtered as well.
			// GetFilteredComplaintsByType then returns FullComplaints, still empty at that point,
			// so the first FilteredComplaints is an empty collection.
			this.WhenAnyValue(x => x.SearchStringByType)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(searchtext => {
					FilteredComplaints = new ObservableCollection<ComplaintModel>(GetFilteredComplaintsByType(searchtext));
				});

            this.WhenAnyValue(x => x.SelectedComplaint)
                .Subscribe(n => {
                    // Reselecting the current complaint raises no change, so it does not navigate
                    // again.
                    if (n != null)
                    {
                          HostScreen.Router.Navigate.Execute(new ReOpenedComplaintDetailsViewModel(customerID, n, HostScreen)).Subscribe();
                    }
                });
        }

      
        #region IRoutableViewModel implementation


        public string UrlPathSegment
        {
            get { return AppResources.ReOpenedComplaints; }
        }


        #endregion

        private IObservable<List<ComplaintModel>> GetComplaintsNoCache()
        {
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
		/// Does a case-insensitive substring match on statusText. Search "Reopened" keeps
		/// "reopened" and "REOPENED" and drops a null or empty statusText. A null or empty search
		/// returns FullComplaints itself.
		/// </summary>
		public List<ComplaintModel> GetFilteredComplaintsByType(string search)
        {
			var filteredcomplaints = new List<ComplaintModel>();
            if (string.IsNullOrEmpty(search))
            {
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
