/*
 * Collects comments and a selected reason for escalating an existing complaint, copies them into
 * one request object, and sends that request through the complaints manager when the Escalate
 * command runs. Subscriptions set up in the constructor copy each property change into the
 * request, so it holds the latest bound values at submit time. After each successful call the
 * router is reset to the home page.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.ViewModels
{
    /// <summary>
    /// this is ViewModel for policy holder to escalate the complaint  which was earlier registered
    /// and which is pending for longer time.
    /// </summary>
    public class ComplaintEscalateViewModel : ReactiveObject, IRoutableViewModel
    {
        private EscalateComplaintRequest EComplaint;

        public ComplaintEscalateViewModel(ComplaintModel complaint, IScreen screen = null)
        {
            EComplaint = new EscalateComplaintRequest();

            // With no screen passed in, the IScreen registered with the Splat locator is used.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            EComplaint.ComplaintId = complaint.complaintId.ToString();

            // WhenAnyValue emits the current value at once, so the request starts with null
            // comments and reasons and then follows every later edit.
            this.WhenAnyValue(x => x.EscalateComments).Subscribe(n => EComplaint.Comments = n);
            this.WhenAnyValue(x => x.SelectedState).Subscribe(n => EComplaint.Reasons = n);
            EComplaint.Laststatus = "3";
            Escalate = ReactiveCommand.CreateFromTask(async (object _) =>{ return
                 await App.complaintsManager.EscalateComplaint(EComplaint);
            });


            // Runs once for each completed Escalate result; NavigateAndReset clears the back
            // stack, so the user cannot return to this form.
            this.WhenAnyObservable(x => x.Escalate).Subscribe(response => {

                HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel()).Subscribe();
            });
        }
        public string UrlPathSegment
        {
            get
            {
                return AppResources.EscalateButtonText;
            }
        }
        public ReactiveCommand<object, EscalateComplaintResponse> Escalate
        {
            get;
            protected set;
        }
        private string _escalate_comments;
        public string EscalateComments
        {
            get
            {
               return _escalate_comments;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _escalate_comments, value);
            }
        }
        private string _selectedState;
        public string SelectedState
        {
            get
            {
                return _selectedState;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedState, value);
            }
        }
        public IScreen HostScreen { get; protected set; }
    }
}
