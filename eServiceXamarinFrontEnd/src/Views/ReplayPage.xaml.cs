/*
 * Shows the reply form for a ReplayViewModel and wires it up once, in the constructor, through
 * ReactiveUI. The subject and comment fields sync both ways with the view model, and the Reply and
 * Upload buttons run its commands. Saving errors from the view model appear as alerts on the main
 * thread.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.ViewModels;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReplayPage : ContentPage, IViewFor<ReplayViewModel> {
        /// <summary>
        /// Stores the view model as a bindable property, so the ReactiveUI bindings and Xamarin
        /// bindings read the same value, which starts as null.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(ReplayViewModel), typeof(ReplayPage), null, BindingMode.OneWay);

        public ReplayViewModel ViewModel {
            get { return (ReplayViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The setter casts, so assigning an object that is not a ReplayViewModel throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ReplayViewModel)value; }
        }

        public ReplayPage() {
            InitializeComponent();

            // Bind is two-way, so typing updates the view model and view model changes refill the
            // field.
            this.Bind(ViewModel, vm => vm.ReplySubject, v => v.ReplySubject.Text);
            this.Bind(ViewModel, vm => vm.ReplyComments, v => v.ReplyComments.Text);
            this.BindCommand(ViewModel, vm => vm.Reply, v => v.Reply);
            // The Upload button gets exactly one command, chosen once at construction; every
            // platform other than Android gets the iOS one.
            if (Device.OS == TargetPlatform.Android) {
                this.BindCommand(ViewModel, vm => vm.UploadAndroid, v => v.Upload);
            }
            else {
                this.BindCommand(ViewModel, vm => vm.UploadIos, v => v.Upload);

            }
            // A refused file (too large or of a wrong type) is told in an alert; blank messages
            // (the upload clears it first) show nothing.
            this.WhenAnyValue(x => x.ViewModel.SavingError)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(message => !string.IsNullOrWhiteSpace(message))
                .Subscribe(message => DisplayAlert(Resx.AppResources.Error, message, Resx.AppResources.Ok));
            
        }
    }
}
