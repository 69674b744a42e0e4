/*
 * Keeps a policy list view in step with a PolicyListViewModel: the selected item is bound both
 * ways to SelectedPolicy, and each new PolicyList value is pushed into the list view on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Views
{
	public partial class PolicyListPage : ContentPage, IViewFor<PolicyListViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, starting as null.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
        BindableProperty.Create(
            "ViewModel",
            typeof(PolicyListViewModel),
            typeof(PolicyListPage), null, BindingMode.OneWay);

        public PolicyListViewModel ViewModel
        {
            get { return (PolicyListViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Untyped access for ReactiveUI; the setter casts, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (PolicyListViewModel)value; }
        }

        public PolicyListPage()
        {
            InitializeComponent();

            // bind selecteditem
            this.Bind(ViewModel, vm => vm.SelectedPolicy, v => v.PolicyListView.SelectedItem);

            // bind items
            this.WhenAnyValue(x => x.ViewModel.PolicyList)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe((List<UserPolicyDetail> policyList) =>
                {
                    // Clearing first makes the list view reload even when the same list instance
                    // arrives again, which would otherwise not count as a change.
                    this.PolicyListView.ItemsSource = null;
                    this.PolicyListView.ItemsSource = policyList;
                });

        }
    }
}
