/*
 * Backs the screen that shows one complaint. The constructor copies the user's and the complaint's
 * fields into bindable properties and into a print model, works out which actions are allowed from
 * the complaint's numeric status and age, and wires the commands. Tracker entries and feedback
 * questions come through Akavache's cache-then-fetch observables, so each subscription can fire
 * twice: first with cached data, then with fresh data. The navigation commands push new view
 * models on the host router. Close posts a status change and then resets navigation to the home
 * screen, and Print renders the print model to HTML and passes it to a platform print service.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using System.Reactive;
using Splat;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Model;
using Akavache;
using System.Reactive.Subjects;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.PrintTemplates;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ComplaintDetailsViewModel: ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// One request object is built once in the constructor and sent by every run of Close, so
        /// its id and target status are fixed when this view model is created.
        /// </summary>
        EscalateComplaintRequest CloseComplaint = new EscalateComplaintRequest();

        /// <summary>
        /// Print model filled from the user profile and the complaint in the constructor. Its
        /// tracker list is replaced when tracker data arrives, so printing before then prints
        /// whatever list it holds at that moment.
        /// </summary>
        printcomplaint printcomplaint = new printcomplaint();

        /// <summary>
        /// Starts as an empty collection so bindings have something to show before the tracker
        /// fetch emits.
        /// </summary>
        ObservableCollection<ComplaintTrackerResponse> _trackedComplaints = new ObservableCollection<ComplaintTrackerResponse>();

        /// <summary>
        /// Fed by Close.IsExecuting, so IsLoading is true only while a Close request is running.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;

        public ComplaintDetailsViewModel(UserProfile prefetcheduser, string customerID, string acno,bool isHolder, ComplaintModel complaint, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // The print model's national id comes from the profile's customerId, not from the
            // customerID argument, which is passed only to the feedback screen.
            printcomplaint.nationalid = prefetcheduser.customerId;
            printcomplaint.firstname = prefetcheduser.firstName;
            printcomplaint.lastname = prefetcheduser.lastName;
            printcomplaint.mobilenumber = prefetcheduser.mobileNo;
            printcomplaint.emailid = prefetcheduser.email;
            printcomplaint.accountnumber = acno;

            printcomplaint.complaintrefnumber = complaint.complaintNo;
            printcomplaint.dateofcomplaint = complaint.createdDate;
            printcomplaint.complaintstatus = complaint.statusText;
            printcomplaint.complaintcategory = complaint.complaintCategoryName;
            printcomplaint.complaintdetails = complaint.complaintDetails.ToString();

            // Starts as an empty list, so the print template gets an empty list rather than null
            // before tracker data arrives.
            printcomplaint.complainttrackers = new List<ComplaintTrackerResponse>();


            IsPolicyHolder = isHolder;

            // Empty results are dropped here, including the empty list GetComplaintsTrackedData
            // returns on failure, so a failed fetch leaves the cached trackers on screen.
            GetComplaintsTrackedData(complaint.complaintId.ToString())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)

                .Subscribe(items =>
                {
                    // Only entries whose substatus is null or "0" are kept; for example, entries
                    // with substatus "0", null and "2" give two trackers. The lazy query is
                    // enumerated once for each copy below, so the screen and the print model get
                    // separate collections.
                    var trackers = items.Where(p => p.substatus==null || p.substatus == "0");
                    TrackedComplaints = new ObservableCollection<ComplaintTrackerResponse>(trackers);
                    printcomplaint.complainttrackers = new List<ComplaintTrackerResponse>(trackers);
                }
                );

            ComplaintRefNumber = complaint.complaintNo;
            DateofComplaint = complaint.createdDate;
            Status = complaint.statusText;
            ComplaintCategory = complaint.complaintCategoryName;
            ComplaintDetails = complaint.complaintDetails.ToString();
            ComplaintAttachment = complaint.filelist;
            AttachmentFolder = complaint.attachementfolder;

            // Escalation is allowed for every status except 3 and 5, and the age check below can
            // still turn it off. For example, a status 4 complaint gets CanEscalate, CanReply and
            // IsResolved true and IsClosed false.
            CanEscalate = complaint.status == 3 || complaint.status == 5? false: true;
            IsClosed = complaint.status==6?true:false;
            CanReply = complaint.status == 4 ? true : false;
            IsResolved = complaint.status == 4 || complaint.status == 7 ? true : false;

            // Parsed with the current culture's rules from the complaint's real-format date field,
            // not from the display date used above.
            DateTime creation = Convert.ToDateTime(complaint.createdDateRealFormat);
            
            // Complaints four days old or newer cannot be escalated, whatever their status.
            // Created 3.5 days ago gives TotalDays 3.5, which is at most 4, so CanEscalate becomes
            // false; at 4.2 days the status-based value stays.
            if ((DateTime.Now - creation).TotalDays  <= 4)
                CanEscalate = false;

            // The status colour arrives as a hex string on the complaint model.
            ColorCode = Color.FromHex(complaint.ColorForStatus);


            CloseComplaint.ComplaintId = complaint.complaintId.ToString();
            // The status that Close sends depends on whether the complaint is already closed:
            // status 6 sends "7", and any other status sends "6". Both values trigger the
            // navigation reset further down.
            CloseComplaint.Laststatus = IsClosed? "7": "6";


            // The cached list comes first and the fetched one replaces it. Feedback sends
            // whatever has arrived so far, which is null if nothing has.
            GetQuestions()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null)
                .Subscribe(items=> {
                    tquestions = items.questions;
                });


            // Each run builds a new escalation view model for the same complaint and passes the
            // original screen argument, which may be null, rather than HostScreen.
            Escalate = ReactiveCommand.CreateFromObservable(
                () => HostScreen.Router.Navigate.Execute(new ComplaintEscalateViewModel(complaint,screen))
            );


            Feedback = ReactiveCommand.CreateFromObservable(
                () => HostScreen.Router.Navigate.Execute(new FeedBackViewModel(customerID,this.tquestions, screen))
            );

            // Only the complaint id, as a string, is passed to the reply screen.
            Replay = ReactiveCommand.CreateFromObservable(
                () => HostScreen.Router.Navigate.Execute(new ReplayViewModel(complaint.complaintId.ToString(), screen))
                );




            // The object parameter is ignored. Every run posts the same CloseComplaint request and
            // returns the server's EscalateComplaintResponse.
            Close = ReactiveCommand.CreateFromTask(async (object _) =>
            {
                return await App.complaintsManager.EscalateComplaint(CloseComplaint);
            });

            Close.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);
            // A failed request (e.g. no network) is observed here, not rethrown by RxApp's default handler.
            Close.ThrownExceptions.Subscribe(ex => { });

            // Runs synchronously on the calling thread. It renders ListPrintTemplate to an HTML
            // string, loads that into an off-screen WebView, passes the view to the IPrintService
            // resolved through DependencyService, and returns a completed task holding 1.
            Print = ReactiveCommand.CreateFromTask((object _) => {

                var template = new ListPrintTemplate() { Model = printcomplaint };

                var html = template.GenerateString();


                var source = new HtmlWebViewSource();
                source.Html = html;

                var pView = new WebView();
                pView.Source = source;

                DependencyService.Get<IPrintService>().Print(pView);

                return Task.FromResult(1);
            });

            // To handle the returned observable from the server-side Task before resetting the view
            this.WhenAnyObservable(x => x.Close)
               .Subscribe(response => {
                   // Only responses whose laststatus is "7" or "6" reset navigation to a new home
                   // view model, which clears the back stack; any other value leaves the user on
                   // this screen.
                   if (response.laststatus == "7" || response.laststatus == "6")
                       HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(screen, false))
                        .Subscribe();
               });


        }

        /// <summary>
        /// Loads feedback questions in Arabic when the device culture's English name contains
        /// "arabic", otherwise the non-Arabic list, each language under its own cache key. A
        /// failed fetch leaves what was already emitted.
        /// </summary>
        IObservable<Questions> GetQuestions()
        {
            // The culture comes from the platform ILocalize service, not from
            // CultureInfo.CurrentCulture.
            CultureInfo cInfo = DependencyService.Get<ILocalize>().GetLocalCultureInfo();

            bool isArabic = false;
            // Matching uses the lowercased English name, so any Arabic variant, such as a name of
            // the form "Arabic (Egypt)", selects the Arabic list.
            if (cInfo.EnglishName.ToLower().Contains("arabic"))
            {
                isArabic = true;
            }

            // The staleness test compares the entry's age with a zero time span, so any cached
            // entry counts as stale and a fetch always follows it.
            return BlobCache.LocalMachine.GetAndFetchLatest(isArabic ? "QUESTIONS_AR" : "QUESTIONS",
                     async () => await App.userManager.GetQuestionList(isArabic),
                     offset => DateTimeOffset.Now - offset > new TimeSpan(0,0,0))
                     .Catch(Observable.Empty<Questions>());
        }

        /// <summary>
        /// The cache key is the complaint id followed by a fixed suffix, so each complaint has its
        /// own entry. A fetch is always started after any cached value is emitted; a failed one
        /// ends in an empty list.
        /// </summary>
        IObservable<List<ComplaintTrackerResponse>> GetComplaintsTrackedData(string complaintid)
        {
            // Uses the same zero-age staleness test as GetQuestions.
            return BlobCache.LocalMachine.GetAndFetchLatest(complaintid+"TRACKED_COMPLAINTS",
                     async () => await App.complaintsManager.GetComplaintTrackerStatus(complaintid),
                     offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0,0)).Catch(Observable.Return(new List<ComplaintTrackerResponse>()));
        }
        

        /// <summary>
        /// The route segment is the localized complaints title from the app's resources.
        /// </summary>
        public string UrlPathSegment
        {
            get { return AppResources.YourComplaintsText; }
        }

        /// <summary>
        /// The IScreen that hosts this ViewModel. In general, this will be
        /// set by the application's custom AppBootstrapper, but it can be set
        /// manually when navigating (see `NavigateAndReset` in RoutedViewHost
        /// for an example).
        /// </summary>
        public IScreen HostScreen
        {
            get; protected set;
        }

        public ReactiveCommand<Unit, IRoutableViewModel> Escalate
        {
            get; protected set;
        }

        public ReactiveCommand<object, EscalateComplaintResponse> Close
        {
            get; protected set;
        }

        public ReactiveCommand<Unit, IRoutableViewModel> Feedback
        {
            get; protected set;
        }

        public ReactiveCommand<Unit, IRoutableViewModel> Replay
        {
            get; protected set;
        }

        public ReactiveCommand<object, int> Print
        {
            get; protected set;
        }

        /// <summary>
        /// Replaced as a whole when trackers arrive, so the setter raises a change and bound lists
        /// rebind to the new collection.
        /// </summary>
        public ObservableCollection<ComplaintTrackerResponse> TrackedComplaints
        {
            get
            {
                return _trackedComplaints;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _trackedComplaints, value);
            }
        }


        /// <summary>
        /// Read-only. Its value follows the Close command's execution state through _isLoading.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading.Value;
            }
        }

        bool _isPolicyHolder = false;
        /// <summary>
        /// Set from the isHolder constructor argument; nothing else in this class changes it.
        /// </summary>
        public bool IsPolicyHolder
        {
            get { return _isPolicyHolder; }
            set { this.RaiseAndSetIfChanged(ref _isPolicyHolder, value); }
        }

        bool _canEscalate = false;
        public bool CanEscalate
        {
            get { return _canEscalate; }
            set { this.RaiseAndSetIfChanged(ref _canEscalate, value); }
        }

        bool _isClosed = false;
        public bool IsClosed
        {
            get { return _isClosed; }
            set { this.RaiseAndSetIfChanged(ref _isClosed, value); }
        }

        bool _isResolved = false;
        public bool IsResolved
        {
            get { return _isResolved; }
            set { this.RaiseAndSetIfChanged(ref _isResolved, value); }
        }

        bool _canReply = false;
        public bool CanReply
        {
            get { return _canReply; }
            set { this.RaiseAndSetIfChanged(ref _canReply, value); }
        }

        /// <summary>
        /// Set from the complaint's file list; AttachmentFolder below comes from the same
        /// complaint.
        /// </summary>
        List<string> _complaintAttachment;
        public List<string> ComplaintAttachment
        {
            get { return _complaintAttachment; }
            set { this.RaiseAndSetIfChanged(ref _complaintAttachment, value); }
        }
        

        string _attachmentFolder;
        public string AttachmentFolder
        {
            get { return _attachmentFolder; }
            set { this.RaiseAndSetIfChanged(ref _attachmentFolder, value); }
        }

        string _complaint_ref_number;
        public string ComplaintRefNumber
        {
            get { return _complaint_ref_number; }
            set { this.RaiseAndSetIfChanged(ref _complaint_ref_number, value); }
        }

        string _date_of_complaint;
        public string DateofComplaint
        {
            get { return _date_of_complaint; }
            set { this.RaiseAndSetIfChanged(ref _date_of_complaint, value); }
        }

        string _status;
        public string Status
        {
            get { return _status; }
            set { this.RaiseAndSetIfChanged(ref _status, value); }
        }

        string _complaint_category;
        public string ComplaintCategory
        {
            get { return _complaint_category; }
            set { this.RaiseAndSetIfChanged(ref _complaint_category, value); }
        }

        string _complaint_details;
        public string ComplaintDetails
        {
            get { return _complaint_details; }
            set { this.RaiseAndSetIfChanged(ref _complaint_details, value); }
        }


       



        string _response_on;
        public string ResponseOn
        {
            get { return _response_on; }
            set { this.RaiseAndSetIfChanged(ref _response_on, value); }
        }

        string _agent;
        public string Agent
        {
            get { return _agent; }
            set { this.RaiseAndSetIfChanged(ref _agent, value); }
        }

        string _response_details;
        public string ResponseDetails
        {
            get { return _response_details; }
            set { this.RaiseAndSetIfChanged(ref _response_details, value); }
        }

        string _response_attachment;
        public string ResponseAttachment
        {
            get { return _response_attachment; }
            set { this.RaiseAndSetIfChanged(ref _response_attachment, value); }
        }


        /// <summary>
        /// Set once from the complaint's status colour. RaiseAndSetIfChanged raises a change only
        /// when the new Color differs from the stored one.
        /// </summary>
        Color _colorcode;
        public Color ColorCode
        {
            get { return _colorcode; }
            set { this.RaiseAndSetIfChanged(ref _colorcode, value); }
        }
        
        /// <summary>
        /// Null until GetQuestions emits, then holds the latest question list. The Feedback command
        /// reads it each time it runs.
        /// </summary>
        List<Question> tquestions;
    }
}
