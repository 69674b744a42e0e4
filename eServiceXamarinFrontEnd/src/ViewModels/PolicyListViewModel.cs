/*
 * Holds the user's policies for a list page and turns a selection into navigation. When
 * SelectedPolicy becomes a non-null policy, a PolicyDetailsViewModel is built from it and pushed
 * onto the host screen's router.
 */
using System;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
namespace eServiceXamarinFrontEnd.ViewModels
{
    public class PolicyListViewModel : ReactiveObject, IRoutableViewModel
    {

        public string UrlPathSegment
        {
            get { return AppResources.PolicyDetailsText; }
        }

        public IScreen HostScreen { get; protected set; }

        List<UserPolicyDetail> _policylist;
        public List<UserPolicyDetail> PolicyList
        {
            get { return _policylist; }
            set { this.RaiseAndSetIfChanged(ref _policylist, value); }
        }

        UserPolicyDetail _selectedPolicy;
        public UserPolicyDetail SelectedPolicy
        {
            get { return _selectedPolicy; }
            set { this.RaiseAndSetIfChanged(ref _selectedPolicy, value); }
        }

        public PolicyListViewModel(List<UserPolicyDetail> userPolicyList, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            PolicyList = userPolicyList;

            // WhenAnyValue emits the current value at once, which is null here and is filtered
            // out. Because the setter notifies only on change, choosing the same policy again does
            // not navigate again unless SelectedPolicy changes first.
            this.WhenAnyValue(x => x.SelectedPolicy).Subscribe(n =>
            {
                if (n!=null)
                {
                    // Execute returns a cold observable, so the Subscribe call is what actually
                    // runs the navigation.
                    HostScreen.Router.Navigate.Execute(new PolicyDetailsViewModel(n, HostScreen)).Subscribe();

                }
            });

        }
    }
}
