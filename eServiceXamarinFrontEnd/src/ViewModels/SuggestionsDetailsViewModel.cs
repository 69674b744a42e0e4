/*
 * Shows the details of one suggestion record and lets the user close, escalate, print or give
 * feedback on it. The constructor copies the record and the user's contact fields into bindable
 * properties and into a separate print model. It also starts two cache-backed fetches, one for the
 * tracker history and one for a question list, and wires the commands. Close sends the prepared
 * CloseComplaint request, and IsLoading follows it while it runs. A response whose laststatus is
 * "7" or "6" resets navigation to the home view. Print renders the print model as HTML and hands
 * it to the platform print service.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.Generic;
using Akavache;
using ReactiveUI;
using Splat;
using System.Linq.Expressions;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using System.Threading.Tasks;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.Views;
using eServiceXamarinFrontEnd.PrintTemplates;
using System.Collections.ObjectModel;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class SuggestionsDetailsViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// The constructor fills in the complaint id and the target status once. Every run of Close
        /// sends this same instance.
        /// </summary>
        EscalateComplaintRequest CloseComplaint = new EscalateComplaintRequest();
        /// <summary>
        /// Print reads this model. Its tracker list is replaced when tracker data arrives, so a
        /// print started before that finishes has no history.
        /// </summary>
        printcomplaint printcomplaint = new printcomplaint();
        /// <summary>
        /// The router uses this localized string as this view model's path segment.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return AppResources.YourSuggestions;
            }
        }

        public IScreen HostScreen { get; protected set; }
        public ReactiveCommand<Unit, IRoutableViewModel> Escalate { get; protected set; }
        public ReactiveCommand<object, EscalateComplaintResponse> Close { get; protected set; }
        public ReactiveCommand<Unit, IRoutableViewModel> Feedback { get; protected set; }

        public ReactiveCommand<object, int> Print { get; protected set; }


        /// <summary>
        /// Follows Close.IsExecuting, so this is true only while a close request is in flight.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading {  get{ return _isLoading.Value; } }


        /// <summary>
        /// Tracker data replaces the whole collection through the setter instead of adding items,
        /// so bindings see the new reference.
        /// </summary>
        ObservableCollection<ComplaintTrackerResponse> _trackedComplaints = new ObservableCollection<ComplaintTrackerResponse>();
        public ObservableCollection<ComplaintTrackerResponse> TrackedComplaints
        {
            get { return _trackedComplaints; }
            set { this.RaiseAndSetIfChanged(ref _trackedComplaints, value); }
        }

        bool _isPolicyHolder;
        public bool IsPolicyHolder
        {
            get { return _isPolicyHolder; }
            set { this.RaiseAndSetIfChanged(ref _isPolicyHolder, value); }
        }

        bool _canEscalate;
        public bool CanEscalate
        {
            get { return _canEscalate; }
            set { this.RaiseAndSetIfChanged(ref _canEscalate, value); }
        }

        bool _isClosed;
        public bool IsClosed
        {
            get { return _isClosed; }
            set { this.RaiseAndSetIfChanged(ref _isClosed, value); }
        }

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
        /// Built from the hex string in the record's ColorForStatus.
        /// </summary>
        Color _colorcode;
        public Color ColorCode
        {
            get { return _colorcode; }
            set { this.RaiseAndSetIfChanged(ref _colorcode, value); }
        }

        /// <summary>
        /// Set by the GetQuestions subscription and stays null until that emits.
        /// </summary>
        List<Question> tquestions;

        public SuggestionsDetailsViewModel(UserProfile user, bool isHolder, ComplaintModel complaint, IScreen screen = null)
        {
            // An explicitly passed screen wins; otherwise the IScreen registered with Splat is
            // used.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            printcomplaint.firstname = user.firstName;
            printcomplaint.lastname = user.lastName;
            printcomplaint.mobilenumber = user.mobileNo;
            printcomplaint.emailid = user.email;
            printcomplaint.complaintrefnumber = complaint.complaintNo;
            printcomplaint.dateofcomplaint = complaint.createdDate;
            printcomplaint.complaintstatus = complaint.statusText;
            printcomplaint.complaintcategory = complaint.complaintCategoryName;
            // complaintDetails must be non-null here, or ToString throws before any command is
            // created.
            printcomplaint.complaintdetails = complaint.complaintDetails.ToString();
            // Starts with an empty history so Print can render before or without tracker data.
            printcomplaint.complainttrackers = new List<ComplaintTrackerResponse>();

            IsPolicyHolder = isHolder;



            // Can run twice, once for cached data and once for fetched data, and each run replaces
            // the lists. Empty results, including the empty list a failed fetch turns into, are
            // filtered out, so an earlier non-empty history stays.
            this.GetComplaintsTrackedData(complaint.complaintId.ToString())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null && items.Count > 0)
                .Subscribe(items => {
                    // Reverses the list in place before both copies are made. For example [A, B,
                    // C] becomes [C, B, A] on screen and in print.
                    items.Reverse();
                    TrackedComplaints = new ObservableCollection<ComplaintTrackerResponse>(items);

                    printcomplaint.complainttrackers = new List<ComplaintTrackerResponse>(items);
                });

            ComplaintRefNumber = complaint.complaintNo;
            DateofComplaint = complaint.createdDate;
            Status = complaint.statusText;
            ComplaintCategory = complaint.complaintCategoryName;
            ComplaintDetails = complaint.complaintDetails.ToString();
            ComplaintAttachment = complaint.filelist;
            AttachmentFolder = complaint.attachementfolder;

            // Statuses 3 and 5 block escalation. For status 4, CanEscalate is true and IsClosed is
            // true.
            CanEscalate = !(complaint.status == 3 || complaint.status == 5);
            IsClosed = (complaint.status == 4 || complaint.status == 6);
            ColorCode = Color.FromHex(complaint.ColorForStatus);

            CloseComplaint.ComplaintId = complaint.complaintId.ToString();
            // A record already in status 4 or 6 is sent "7"; any other status, for example 2, is
            // sent "6".
            CloseComplaint.Laststatus = (IsClosed) ? "7" : "6";

            this.GetQuestions()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(items => items != null)
                .Subscribe(items =>
                {
                    tquestions = items.questions;
                });




            // Passes the constructor's screen argument, which may be null, rather than the
            // resolved HostScreen.
            Escalate = ReactiveCommand.CreateFromObservable(
                () => HostScreen.Router.Navigate.Execute(new ComplaintEscalateViewModel(complaint, screen)));

            Close = ReactiveCommand.CreateFromTask<object, EscalateComplaintResponse>(async _ => await App.complaintsManager.EscalateComplaint(CloseComplaint));
            // A failed request (e.g. no network) is observed here, not rethrown by RxApp's default handler.
            Close.ThrownExceptions.Subscribe(ex => { });

            // Must be assigned in the constructor because the helper field is readonly.
            _isLoading = Close.IsExecuting
               .ToProperty(this, x => x.IsLoading);

            // Runs synchronously and returns an already completed task. The value 1 carries no
            // information.
            Print = ReactiveCommand.CreateFromTask<object, int>(_ =>
            {
            
                var generatedHtml = new LisPrintSuggestionTemplate
                {
                    Model = printcomplaint
                }.GenerateString();

                // The template output becomes the page of an off-screen WebView, which the print
                // service receives instead of raw HTML.
                var htmlSource = new HtmlWebViewSource();
                htmlSource.Html = generatedHtml;

                var webview = new WebView();
                webview.Source = htmlSource;

                // DependencyService resolves the platform's IPrintService implementation. If none
                // is registered, Get returns null and this call throws inside the command.
                DependencyService.Get<IPrintService>().Print(webview);
                return Task.FromResult(1);
 
            });


            // Receives only successful Close results. Failures go to ThrownExceptions and never
            // reach this handler.
            this.WhenAnyObservable(x => x.Close)
                .Subscribe(response =>
                {
                    // Either status resets the navigation stack to a fresh HomeViewModel. Any
                    // other laststatus leaves the user on this screen.
                    if (response.laststatus == "7" || response.laststatus == "6")
                        HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(screen, false)).Subscribe();
                });
        }


        IObservable<List<ComplaintTrackerResponse>> GetComplaintsTrackedData(string complaintid)
        {
            // GetAndFetchLatest can emit twice, first the cached list of this complaint and then the
            // fetched one. A zero TimeSpan means any cached entry counts as stale, so the server is
            // queried on every call; a failed query ends in an empty list.
            return BlobCache.LocalMachine.GetAndFetchLatest(complaintid + "TRACKED_COMPLAINTS", async () => await App.complaintsManager.GetComplaintTrackerStatus(complaintid),
                offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0)).Catch(Observable.Return(new List<ComplaintTrackerResponse>()));
        }



        IObservable<Questions> GetQuestions()
        {
            // Chooses the language by the device culture's English name. For example "Arabic
            // (Egypt)" lowercases to a string containing "arabic", which selects the Arabic
            // questions.
            var localeCulture = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
            bool isArabic = false;
            if (localeCulture.EnglishName.ToLower().Contains("arabic"))
            {
                isArabic = true;
            }

            // Each language has its own cache key. Cached questions are refetched only when the
            // entry is older than 45 minutes, and the fresh list replaces the cached one; a failed
            // fetch leaves the cached one.
            return BlobCache.LocalMachine.GetAndFetchLatest(isArabic ? "QUESTIONS_AR" : "QUESTIONS", async () => await App.userManager.GetQuestionList(isArabic),
                 offset => DateTimeOffset.Now - offset > new TimeSpan(0, 45, 0))
                .Catch(Observable.Empty<Questions>());
        }
    }
}
