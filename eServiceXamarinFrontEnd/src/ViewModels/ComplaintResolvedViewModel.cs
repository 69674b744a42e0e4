/*
 * Routable view model for a resolved complaint that exposes text properties for the complaint and
 * its response, plus three command slots. The constructor only resolves the host screen, from the
 * argument or from Splat's locator, and sets nothing else. The text properties therefore hold null
 * until assigned through their public setters, and the commands stay null unless a subclass
 * assigns them through the protected setters.
 */
using ReactiveUI;
using System.Reactive;
using Splat;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ComplaintResolvedViewModel : ReactiveObject, IRoutableViewModel
    {
        public ComplaintResolvedViewModel(IScreen screen = null)
        {
            // A passed screen is used first. Without one, the IScreen registered in Splat's
            // locator is used, which is null if none is registered.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

        }


        /// <summary>
        /// A fixed route segment that is not taken from the localized resources.
        /// </summary>
        public string UrlPathSegment
        {
            get { return "Complaint"; }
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

        /// <summary>
        /// Feedback and Escalate produce Unit, so callers get only completion from them, no result.
        /// </summary>
        public ReactiveCommand<Unit, Unit> Feedback
        {
            get; protected set;
        }

        public ReactiveCommand<Unit, Unit> Escalate
        {
            get; protected set;
        }

        /// <summary>
        /// Never created in this class, so binding to it gives a null command.
        /// </summary>
        public ReactiveCommand<Unit, Unit> Close
        {
            get; protected set;
        }

        /// <summary>
        /// Each text setter raises PropertyChanged only when the new string differs from the stored
        /// one.
        /// </summary>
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

        /// <summary>
        /// Here the attachment is a single string, not a list of file names.
        /// </summary>
        string _complaint_attachment;
        public string ComplaintAttachment
        {
            get { return _complaint_attachment; }
            set { this.RaiseAndSetIfChanged(ref _complaint_attachment, value); }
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
    }

}
