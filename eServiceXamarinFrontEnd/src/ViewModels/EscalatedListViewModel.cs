/*
 * Routable view model with no state or behaviour; its explicitly implemented path segment and host
 * screen both return null.
 */
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class EscalatedListViewModel : ReactiveObject, IRoutableViewModel
    {

        public EscalatedListViewModel()
        {
            
        }

        string IRoutableViewModel.UrlPathSegment => null;

        IScreen IRoutableViewModel.HostScreen => null;
    }
}
