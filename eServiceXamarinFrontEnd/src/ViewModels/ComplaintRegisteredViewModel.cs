using System;
using System.Reactive.Linq;
using ReactiveUI;
using System.Reactive;
using Splat;

namespace eServiceXamarinFrontEnd.ViewModels
{
    /// <summary>
    /// whenever a policy holder or agent or other user registers complaint 
    /// after registration successfull then he needs to be let a page with complaint id
    /// onto which he can go to his complaits page
    /// </summary>
    public class ComplaintRegisteredViewModel : ReactiveObject, IRoutableViewModel
    {
        public ReactiveCommand<Unit, IRoutableViewModel> GoBack { get; protected set; }
        private string _complaintnumber;
        private bool _isPolicyHolder = true;


        /// <summary>
        /// The inner braces only group the setup and add no scope of their own.
        /// </summary>
        public ComplaintRegisteredViewModel(bool isHolder, string complaintNumber, IScreen screen = null)
        {
            {

                HostScreen = screen ?? Locator.Current.GetService<IScreen>();
                ComplaintNumber = complaintNumber;
                IsPolicyHolder = isHolder;
                // NavigateAndReset clears the stack, so leaving this page never returns to the
                // complaint form.
                GoBack = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen)));
                // Goes home automatically after 15 seconds. ObserveOn keeps the navigation on the
                // UI thread, because the timer fires on a background scheduler.
                var timer = Observable.Timer(TimeSpan.FromSeconds(15)).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x =>
                {
                    HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen)).Subscribe();
                });

                this.WhenAnyValue(x => x.IsPolicyHolder)
                    .Subscribe(xs =>
                    {
                    });

                // Disposing the timer when the user leaves first stops a second, late navigation
                // to home. Leaving by a reset (OK) only completes the observable.
                this.WhenNavigatingFromObservable()
                    .Subscribe(_ =>
                    {
                        timer.Dispose();
                    }, () => timer.Dispose());

            }
        }
        public string UrlPathSegment
        {
            get
            {
                return "Registered";
            }
        }

        public IScreen HostScreen { get; protected set; }

        public string ComplaintNumber
        {
            get { return _complaintnumber; }
            set { this.RaiseAndSetIfChanged(ref _complaintnumber, value); }
        }
        public bool IsPolicyHolder
        {
            get { return _isPolicyHolder; }
            set { this.RaiseAndSetIfChanged(ref _isPolicyHolder, value); }
        }
    }
}
