/*
 * Shows one reopened complaint and lets the user escalate it, close it or give feedback. The
 * constructor copies the passed ComplaintModel into bindable properties, derives CanEscalate and
 * IsClosed from its status code and age, and prepares the close request. It also subscribes to two
 * Akavache-backed sources, the complaint's tracker history and the language-specific feedback
 * questions, whose results land on the main thread in TrackedComplaints and tquestions. Escalate
 * and Feedback navigate to other view models. Close sends the prepared request, and a response
 * whose laststatus is "7" or "6" resets navigation to the home page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using Akavache;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using ReactiveUI;
using System.Reactive;
using Rg.Plugins.Popup.Pages;
using Splat;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ReOpenedComplaintDetailsViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Returns the view model's unique identifier
        /// </summary>
        /// <value>The URL path segment.</value>
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// The ReactiveUI router uses this as the page's segment; it returns localized resource
        /// text rather than a fixed identifier.
        /// </summary>
        public string UrlPathSegment
        {
            get { return AppResources.ReOpenedComplaints; }
        }

        /// <summary>
        /// The escalate command.
        /// </summary>
        /// <value>The escalate.</value>
        public ReactiveCommand<Unit, IRoutableViewModel> Escalate { get; protected set; }

        public ReactiveCommand<object, EscalateComplaintResponse> Close { get; protected set; }

        /// <summary>
        /// The feedback command.
        /// </summary>
        /// <value>The feedback.</value>
        public ReactiveCommand<Unit, IRoutableViewModel> Feedback { get; protected set; }

        /// <summary>
        /// Bound flags and texts; each setter raises a change notification only when the value
        /// actually differs, so repeated equal assignments are silent.
        /// </summary>
        public bool CanEscalate { get { return _canEscalate; } set { this.RaiseAndSetIfChanged(ref _canEscalate, value); } }
        public bool IsClosed { get { return _isClosed; } set { this.RaiseAndSetIfChanged(ref _isClosed, value); } }
        public string ComplaintRefNumber { get { return _complaint_ref_number; } set { this.RaiseAndSetIfChanged(ref _complaint_ref_number, value); } }
        public string DateofComplaint { get { return _date_of_complaint; } set { this.RaiseAndSetIfChanged(ref _date_of_complaint, value); } }
        public string DateofReopening { get { return _date_of_reopening; } set { this.RaiseAndSetIfChanged(ref _date_of_reopening, value); } }
        public string Status { get { return _status; } set { this.RaiseAndSetIfChanged(ref _status, value); } }
        public string ComplaintCategory { get { return _complaint_category; } set { this.RaiseAndSetIfChanged(ref _complaint_category, value); } }
        public string ComplaintDetails { get { return _complaint_details; } set { this.RaiseAndSetIfChanged(ref _complaint_details, value); } }
        public List<string> ComplaintAttachment { get { return _complaintAttachment; } set { this.RaiseAndSetIfChanged(ref _complaintAttachment, value); } }
        public string ResponseOn { get { return _response_on; } set { this.RaiseAndSetIfChanged(ref _response_on, value); } }
        public string Agent { get { return _agent; } set { this.RaiseAndSetIfChanged(ref _agent, value); } }
        public string ResponseDetails { get { return _response_details; } set { this.RaiseAndSetIfChanged(ref _response_details, value); } }
        public string ResponseAttachment { get { return _response_attachment; } set { this.RaiseAndSetIfChanged(ref _response_attachment, value); } }
        public string AttachmentFolder { get { return _attachmentFolder; } set { this.RaiseAndSetIfChanged(ref _attachmentFolder, value); } }

        public Color ColorCode { get { return _colorcode; } set { this.RaiseAndSetIfChanged(ref _colorcode, value); } }

        /// <summary>
        /// Built once in the constructor from the complaint id and IsClosed; Close sends this same
        /// instance on every execution.
        /// </summary>
        EscalateComplaintRequest CloseComplaint = new EscalateComplaintRequest();

        bool _canEscalate;
        bool _isClosed;
        string _complaint_ref_number;
        string _date_of_complaint;
        string _date_of_reopening;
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

        /// <param name="complaint">Complaint.</param>
        /// <param name="screen">Screen.</param>
        public ReOpenedComplaintDetailsViewModel(string customerID, ComplaintModel complaint, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Results are moved to the main thread before the bound collection is touched. Reverse
            // works in place on the received list before it is copied, so the display order is the
            // opposite of the fetched order.
            GetComplaintsTrackedData(complaint.complaintId.ToString())
                   .ObserveOn(RxApp.MainThreadScheduler)
                   .Where(items => items != null && items.Count > 0).Subscribe(items =>
           {
               items.Reverse();
               TrackedComplaints = new ObservableCollection<ComplaintTrackerResponse>(items);
           });

            ComplaintRefNumber = complaint.complaintNo;
            DateofComplaint = complaint.createdDate;
            Status = complaint.statusText;
            ComplaintCategory = complaint.complaintCategoryName;
            ComplaintDetails = complaint.complaintDetails.ToString();
            DateofReopening = complaint.modifiedDate;
            ComplaintAttachment = complaint.filelist;
            AttachmentFolder = complaint.attachementfolder;

            // Status 3 or 5 blocks escalation, and 4 or 6 marks the complaint closed; any other
            // code leaves escalation open to the age check below.
            CanEscalate = (complaint.status == 3 || complaint.status == 5) ? false : true;
            IsClosed = (complaint.status == 4 || complaint.status == 6) ? true : false;

            // Escalation also needs more than four days since createdDateRealFormat. Created 3.5
            // days ago gives 3.5, which is not above 4, so CanEscalate becomes false; exactly 4.0
            // also fails; 4.1 keeps the value set above.
            DateTime oldDate = Convert.ToDateTime(complaint.createdDateRealFormat);
            DateTime newDate = DateTime.Now;
            TimeSpan ts = newDate - oldDate;
            double differenceInDays = ts.TotalDays;

            if (!(differenceInDays > 4))
            {
                CanEscalate = false;
            }


            // ColorForStatus is parsed as a hex colour string.
            ColorCode = Color.FromHex(complaint.ColorForStatus);

            CloseComplaint.ComplaintId = complaint.complaintId.ToString();

            // Laststatus is "7" when IsClosed is true and "6" otherwise, so this must run after
            // IsClosed has been computed.
            CloseComplaint.Laststatus = IsClosed ? "7" : "6";

            // GetAndFetchLatest can emit twice, first the cached value and then the fetched one,
            // which replaces it.
            GetQuestions().
                             ObserveOn(RxApp.MainThreadScheduler)
                             .Where(items => items != null).Subscribe(items =>
                                                                      {
                                                                          tquestions = items.questions;
                                                                      });

            // Each execution builds a fresh escalation view model from the same complaint and
            // pushes it onto the router stack.
            Escalate = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ComplaintEscalateViewModel(complaint, screen)));

            // The FeedBackViewModel is built when the command runs, so it gets whichever
            // tquestions list is held at that moment, or null if no emission has arrived yet.
            Feedback = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new FeedBackViewModel(customerID, tquestions, screen)));

            // The command parameter is ignored; the prepared CloseComplaint request is sent, and
            // the server response becomes the command's result.
            Close = ReactiveCommand.CreateFromTask(async (object _) => await App.complaintsManager.EscalateComplaint(CloseComplaint));
            // A failed request (e.g. no network) is observed here, not rethrown by RxApp's default handler.
            Close.ThrownExceptions.Subscribe(ex => { });

            // WhenAnyObservable yields each successful Close result. Only laststatus "7" or "6"
            // triggers NavigateAndReset, which clears the stack so Home becomes the sole page; any
            // other value keeps the user here.
            this.WhenAnyObservable(x => x.Close).Subscribe(response =>
            {
                if (response.laststatus == "7" || response.laststatus == "6")
                {
                    HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(screen, false)).Subscribe();
                }
            });

        }

        /// <summary>
        /// Latest feedback questions from GetQuestions; stays null until the first emission.
        /// </summary>
        List<Question> tquestions;

        /// <summary>
        /// Picks the language from the device culture: an English name containing "arabic" in any
        /// case, such as "Arabic (Egypt)", selects both the Arabic cache key and the Arabic
        /// question request.
        /// </summary>
        IObservable<Questions> GetQuestions()
        {

            var info = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
            bool isArabic = false;
            if (info.EnglishName.ToLower().Contains("arabic"))
            {
                isArabic = true;
            }


            // Each language has its own cache key. Cached questions count as stale after 45
            // minutes, and only then is a refetch triggered; a failed one leaves the cached list.
            return BlobCache.LocalMachine.GetAndFetchLatest(isArabic ? "QUESTIONS_AR" : "QUESTIONS",
                                                            async () => await App.userManager.GetQuestionList(isArabic),
                                                            offset => DateTimeOffset.Now - offset > TimeSpan.FromMinutes(45)).Catch(Observable.Empty<Questions>());
        }

        /// <summary>
        /// The constructor's Where drops the empty list produced on failure, so a failed fetch
        /// leaves TrackedComplaints unchanged.
        /// </summary>
        IObservable<List<ComplaintTrackerResponse>> GetComplaintsTrackedData(string complaintid)
        {

            // Each complaint has its own cache key. The zero-minute offset makes any cached entry
            // count as stale, so a fetch always follows; a failed one ends in an empty list.
            return
                BlobCache.LocalMachine.GetAndFetchLatest(complaintid + "TRACKED_COMPLAINTS",
                                                            async () => await App.complaintsManager.GetComplaintTrackerStatus(complaintid),
                                                            offset => DateTimeOffset.Now - offset > TimeSpan.FromMinutes(0)).Catch(Observable.Return(new List<ComplaintTrackerResponse>()));
        }

        /// <summary>
        /// Starts as an empty collection so bindings have a non-null source before the tracker data
        /// arrives.
        /// </summary>
        public ObservableCollection<ComplaintTrackerResponse> TrackedComplaints { get { return _trackedComplaints; } set { this.RaiseAndSetIfChanged(ref _trackedComplaints, value); } }

        ObservableCollection<ComplaintTrackerResponse> _trackedComplaints = new ObservableCollection<ComplaintTrackerResponse>();
    }
}
