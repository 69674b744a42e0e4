/*
 * A ReactiveUI routable view model for escalating a complaint, holding only its host screen and a
 * fixed route segment.
 */
using Splat;
using ReactiveUI;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class EscalateComplaintViewModel : ReactiveObject, IRoutableViewModel
    {
        public IScreen HostScreen { get; protected set; }

        public EscalateComplaintViewModel(IScreen screen = null)
        {
            // Without a passed screen, the IScreen registered in Splat's service locator is used
            // instead.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
        }

        public string UrlPathSegment
        {
            get { return "Escalate Complaint"; }
        }
    }
}
