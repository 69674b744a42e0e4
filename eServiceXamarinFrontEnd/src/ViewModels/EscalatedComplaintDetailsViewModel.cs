/*
 * Shows one complaint's details and tracking history, and offers a command that sends a status
 * change for it. The constructor copies fields from the given ComplaintModel into bindable
 * properties. It also starts loading the complaint's tracker entries through
 * GetComplaintsTrackedData and fills the CloseComplaint request that the Close command sends
 * through App.complaintsManager. When the server's reply reports a last status of "6" or "7", the
 * router is reset to a new HomeViewModel. Each property raises change notifications through
 * RaiseAndSetIfChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using Akavache;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class EscalatedComplaintDetailsViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// One request object, filled in the constructor, is sent unchanged every time Close runs.
        /// </summary>
        EscalateComplaintRequest CloseComplaint = new EscalateComplaintRequest();
        string _complaint_ref_number;
        string _date_of_complaint;
        string _date_of_escalated;
        string _status;
        string _complaint_category;
        string _complaint_details;
        List<string> _complaintAttachment;
        string _response_on;
        string _agent;
        string _response_details;
        string _response_attachment;
        string _attachmentFolder;
        Color _colorcode;
        bool _isClosed;
        /// <summary>
        /// Starts as an empty collection so bindings have something to show before tracker data
        /// arrives; later it is replaced, not mutated.
        /// </summary>
        ObservableCollection<ComplaintTrackerResponse> _trackedComplaints = new ObservableCollection<ComplaintTrackerResponse>();
        public IScreen HostScreen { get; protected set; }
        public ReactiveCommand<object, EscalateComplaintResponse> Close { get; protected set; }
        public EscalatedComplaintDetailsViewModel(ComplaintModel complaint, IScreen screen = null)
        {
            // Falls back to the IScreen registered with Splat's locator when no screen is passed.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Null or empty lists are dropped here, so an empty fetch, or the empty list returned
            // after a failed fetch, keeps whatever history is already shown.
            GetComplaintsTrackedData(complaint.complaintId.ToString()).ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)
                .Subscribe(items =>
                {
                    // List.Reverse works in place on the emitted list, flipping the order the
                    // service returned before a fresh collection is bound.
                    items.Reverse();
                    TrackedComplaints = new ObservableCollection<ComplaintTrackerResponse>(items);
                });

            ComplaintRefNumber = complaint.complaintNo;
            DateofComplaint = complaint.createdDate;
            Status = complaint.statusText;
            ComplaintCategory = complaint.complaintCategoryName;
            ComplaintDetails = complaint.complaintDetails.ToString();
            DateofEscalated = complaint.modifiedDate;
            ComplaintAttachment = complaint.filelist;
            AttachmentFolder = complaint.attachementfolder;
            // A status of 4 or 6 counts as closed; any other value, say 3, leaves IsClosed false.
            IsClosed = complaint.status == 4 || complaint.status == 6? true: false;
            ColorCode = Color.FromHex(complaint.ColorForStatus);
           

            CloseComplaint.ComplaintId = complaint.complaintId.ToString();
            // The status sent depends on IsClosed: a closed complaint (status 4 or 6) sends "7",
            // any other sends "6".
            CloseComplaint.Laststatus = IsClosed ? "7" : "6";

            // Each execution awaits EscalateComplaint with the shared CloseComplaint request and
            // emits the server's response.
            Close = ReactiveCommand.CreateFromTask(async (object _) => {
                return await App.complaintsManager.EscalateComplaint(CloseComplaint);
            });
            // A failed request (e.g. no network) is observed here, not rethrown by RxApp's default handler.
            Close.ThrownExceptions.Subscribe(ex => { });

            // WhenAnyObservable follows the command's result stream, so this runs once per
            // successful execution; failures go to ThrownExceptions instead.
            this.WhenAnyObservable(x => x.Close)
                .Subscribe(response => {
                    // Only replies reporting "6" or "7" navigate; any other status leaves the user
                    // on this page. NavigateAndReset clears the back stack, and the new
                    // HomeViewModel receives the screen argument exactly as it was passed to this
                    // constructor.
                    if (response.laststatus == "7" || response.laststatus == "6")
                    {
                        HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(screen, false)).Subscribe();
                    }
                });
      
        }

        /// <summary>
        /// Returns the tracker entries for the complaint whose id is given as a string.
        /// GetAndFetchLatest fetches them through App.complaintsManager and stores the fetched list
        /// back under the same key.
        /// </summary>
        private IObservable<List<ComplaintTrackerResponse>> GetComplaintsTrackedData(string complaintid)
        {

            // Each complaint has its own cache key. A zero TimeSpan makes every cached entry
            // stale, so the fetch always runs, and the subscriber may receive two results; a
            // failed fetch ends in an empty list.
            return BlobCache.LocalMachine.GetAndFetchLatest(
                complaintid + "TRACKED_COMPLAINTS",
                async () => await App.complaintsManager.GetComplaintTrackerStatus(complaintid),
                offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0)
            ).Catch(Observable.Return(new List<ComplaintTrackerResponse>()));
        }

        #region IRoutableViewModel implementation


        public string UrlPathSegment
        {
            get { return AppResources.EscalatedComplaints; }
        }



        #endregion

        public string ComplaintRefNumber
        {
            get { return _complaint_ref_number; }
            set { this.RaiseAndSetIfChanged(ref _complaint_ref_number, value); }
        }
        public string DateofComplaint
        {
            get { return _date_of_complaint; }
            set { this.RaiseAndSetIfChanged(ref _date_of_complaint, value); }
        }
        public string DateofEscalated
        {
            get { return _date_of_escalated; }
            set { this.RaiseAndSetIfChanged(ref _date_of_escalated, value); }
        }
        public string Status
        {
            get { return _status; }
            set { this.RaiseAndSetIfChanged(ref _status, value); }
        }
        public string ComplaintCategory
        {
            get { return _complaint_category; }
            set { this.RaiseAndSetIfChanged(ref _complaint_category, value); }
        }
        public string ComplaintDetails
        {
            get { return _complaint_details; }
            set { this.RaiseAndSetIfChanged(ref _complaint_details, value); }
        }
        public List<string> ComplaintAttachment
        {
            get { return _complaintAttachment; }
            set { this.RaiseAndSetIfChanged(ref _complaintAttachment, value); }
        }
        public string ResponseOn
        {
            get { return _response_on; }
            set { this.RaiseAndSetIfChanged(ref _response_on, value); }
        }
        public string Agent
        {
            get { return _agent; }
            set { this.RaiseAndSetIfChanged(ref _agent, value); }
        }
        public string ResponseDetails
        {
            get { return _response_details; }
            set { this.RaiseAndSetIfChanged(ref _response_details, value); }
        }
        public string ResponseAttachment
        {
            get { return _response_attachment; }
            set { this.RaiseAndSetIfChanged(ref _response_attachment, value); }
        }
        public string AttachmentFolder
        {
            get { return _attachmentFolder; }
            set { this.RaiseAndSetIfChanged(ref _attachmentFolder, value); }
        } 
        public Color ColorCode
        {
            get { return _colorcode; }
            set { this.RaiseAndSetIfChanged(ref _colorcode, value); }
        }
        public bool IsClosed
        {
            get { return _isClosed; }
            set { this.RaiseAndSetIfChanged(ref _isClosed, value); }
        }
        /// <summary>
        /// Replaced as a whole by the tracker subscription, so views must rebind on PropertyChanged
        /// rather than watch changes to the old collection instance.
        /// </summary>
        public ObservableCollection<ComplaintTrackerResponse> TrackedComplaints
        {
            get { return _trackedComplaints; }
            set { this.RaiseAndSetIfChanged(ref _trackedComplaints, value); }
        }
    }
}
