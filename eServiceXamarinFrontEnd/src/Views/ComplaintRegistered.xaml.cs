/*
 * A ReactiveUI page that shows a registered complaint number and, when its view model reports a
 * non-policyholder, rewrites label wording from complaint to suggestion. The view model sits in a
 * two-way bindable property, which the non-generic IViewFor member reaches by casting.
 */
using System;

using ModernHttpClient;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.XamForms;
using Akavache;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Reactive;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Resx;
using SlideOverKit;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintRegistered : ContentPage, IViewFor<ComplaintRegisteredViewModel>
    {
       
        public static readonly BindableProperty ViewModelProperty =
          BindableProperty.Create("ViewModel", typeof(ComplaintRegisteredViewModel), typeof(ComplaintRegistered), null, BindingMode.TwoWay);

        
        public ComplaintRegisteredViewModel ViewModel
        {
            get { return (ComplaintRegisteredViewModel)GetValue(ViewModelProperty);}
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (ComplaintRegisteredViewModel)value; }
        }

        public ComplaintRegistered()
        {
            
            // Must run before the bindings, which use controls created from the XAML.
            InitializeComponent();

            /// Bind Properties
            this.Bind(ViewModel, vm => vm.ComplaintNumber, v => v.ComplaintNumber.Text);
            // The OK control runs GoBack and follows its can-execute state.
            this.BindCommand(ViewModel, vm => vm.GoBack, v => v.OK);

            // DistinctUntilChanged skips repeated values; a later true restores no wording.
            this.WhenAnyValue(x => x.ViewModel.IsPolicyHolder)
            .ObserveOn(RxApp.MainThreadScheduler)
            .DistinctUntilChanged()
            .Subscribe(isPolicyHolder => { if(!isPolicyHolder){
                    ComplaintNumberLabel.Text = ComplaintNumberLabel.Text.Replace("Complaint", "Suggestion");
                    // Replace is case-sensitive, so "complaint" needs its own call: "Track your
                    // complaint" becomes "Track your suggestion".
                    TrackComplaintLabel.Text = TrackComplaintLabel.Text.Replace("Complaint", "Suggestion");
                    TrackComplaintLabel.Text = TrackComplaintLabel.Text.Replace("complaint", "suggestion");
                    RegisteredLabel.Text = RegisteredLabel.Text.Replace("Complaint", "Suggestion");
                }});


        }
    }
}
