/*
 * Shows one complaint by wiring the page to a ComplaintDetailsViewModel through ReactiveUI. The
 * constructor binds labels and buttons to view model properties and commands, then subscribes to
 * view model values that switch button state, the tracker list, the attachment links and how much
 * of the detail text is shown. Each subscription moves to RxApp.MainThreadScheduler before it
 * touches controls. The Close button asks for confirmation before the view model's Close command
 * runs. The ViewModel property is backed by a bindable property, so IViewFor and Xamarin bindings
 * share one value.
 */
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintDetailsPage : ContentPage, IViewFor<ComplaintDetailsViewModel> {

        public ComplaintDetailsPage() {
            // InitializeComponent must run first, because it creates the named controls that every
            // binding and subscription below uses.
            InitializeComponent();

          

            // Bind keeps the view model property and the control property in step in both
            // directions; the colour code also sets the reference number's text colour.
            this.Bind(ViewModel, vm => vm.ComplaintRefNumber, v => v.ComplaintRefNumber.Text);
            this.Bind(ViewModel, vm => vm.ColorCode, v => v.ComplaintRefNumber.TextColor);
            this.Bind(ViewModel, vm => vm.DateofComplaint, v => v.DateofComplaint.Text);
            this.Bind(ViewModel, vm => vm.Status, v => v.Status.Text);
            this.Bind(ViewModel, vm => vm.ComplaintCategory, v => v.ComplaintCategory.Text);
            this.Bind(ViewModel, vm => vm.ComplaintDetails, v => v.ComplaintDetails.Text);
            
            
            // Each button runs the matching view model command when tapped.
            this.BindCommand(ViewModel, vm => vm.Escalate, v => v.Escalate);
            this.BindCommand(ViewModel, vm => vm.Feedback, v => v.Feedback);
            this.BindCommand(ViewModel, vm => vm.Replay, v => v.Reply);
            this.BindCommand(ViewModel, vm => vm.Print, v => v.Print);
            // Close is disabled while the view model is loading, so a close or reopen cannot start
            // during a load.
            this.WhenAnyValue(x => x.ViewModel.IsLoading)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(busy =>
            {
               Close.IsEnabled = !busy;
            });
            this.WhenAnyValue(x => x.ViewModel.CanEscalate)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(canEscalate =>
            {
                Escalate.IsEnabled = canEscalate;
            });
            // The list source is set to null before the new collection is assigned. An empty
            // collection leaves it null and hides the list.
            this.WhenAnyValue(x => x.ViewModel.TrackedComplaints)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(complaints => {
                ListView_ComplaintsTracker.ItemsSource = null;
                if (complaints.Count == 0) {
                    ListView_ComplaintsTracker.IsVisible = false;
                    return;
                }
                ListView_ComplaintsTracker.ItemsSource = complaints;
                ListView_ComplaintsTracker.IsVisible = true;
            });
            // IsClosed switches the Close button between reopen and close. The confirmation dialog
            // in ExecuteCloseCommandAsync quotes that button text.
            this.WhenAnyValue(x => x.ViewModel.IsClosed)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(isClosed =>
                {
                    Escalate.IsVisible = !isClosed;
                    Close.Text=(isClosed)?AppResources.Reopenbuttontext :AppResources.CloseButtonText;
                });
            this.WhenAnyValue(x => x.ViewModel.CanReply)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(canreply =>
                {
                    Reply.IsVisible = canreply;
                });

            this.WhenAnyValue(x => x.ViewModel.IsResolved)
             .ObserveOn(RxApp.MainThreadScheduler)
             .Subscribe(isresolved =>
             {
                 // Escalate stays hidden for a closed complaint, as the IsClosed subscription set it.
                 Escalate.IsVisible = !isresolved && !ViewModel.IsClosed;
             });
            // Null or empty attachment lists are filtered out. For each non-empty list, an icon
            // and a tappable label are appended after whatever the stack already holds, and the
            // stack is then shown.
            this.WhenAnyValue(x => x.ViewModel.ComplaintAttachment)
            .Where(x => x != null && x.Count() != 0)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(attachmentlist => {
                // ToObservable walks the names in list order, adding each icon just before its
                // label.
                attachmentlist.ToObservable()
                .Subscribe(item => {
                    AttachmentStack.Children.Add(new Image {
                        Source = "attachment.png",
                        VerticalOptions = LayoutOptions.Center
                    });
                    Label itemlabel = new Label {
                        Text = item,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 14,
                        TextColor=Color.Black
                    };
                    AttachmentStack.Children.Add(itemlabel);
                    // The tap goes on the name label, so it opens that attachment only.
                    itemlabel.GestureRecognizers.Add(new TapGestureRecognizer {
                        Command = new Command(() => {                                                    
                            // The URL is built as resturl + "/Upload/" + folder + "/" + name. For
                            // example, folder "A1" and file "x.pdf" give ".../Upload/A1/x.pdf"; the
                            // file name is escaped.
                            Device.OpenUri(new Uri(PatternStrings.resturl + "/Upload/" + ViewModel.AttachmentFolder + "/" + Uri.EscapeDataString(item)));
                        })
                    });
                    AttachmentStack.IsVisible = true;
                });
            });
            // Close uses the Clicked event rather than a bound command, so the handler can ask for
            // confirmation before the command runs.
            Close.Clicked += (sender, e) => ExecuteCloseCommandAsync();

            ReadMore.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(() => {
                    OnLabelClicked();
                })
            });
            // Text longer than 120 characters collapses to two tail-truncated lines and shows
            // ReadMore. For example, 121 characters collapses, while exactly 120 is shown in full;
            // Lines set to -1 means no line limit.
            this.WhenAnyValue(x => x.ViewModel.ComplaintDetails)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(detailtext => {
                if (detailtext.Length > 120) {
                    ComplaintDetails.Lines = 2;
                    ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
                    ReadMore.IsVisible=true;
                    return;
                }
                ComplaintDetails.Lines = -1;
                ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
                ReadMore.IsVisible = false;
            });
        }
        /// <summary>
        /// ReadMore's own text serves as the toggle state. If it equals Read_more, the details
        /// expand and the link changes to Read_less; any other text collapses the details to two
        /// lines and sets the link to Read_more.
        /// </summary>
        void OnLabelClicked() {
            if (ReadMore.Text == AppResources.Read_more) {
                ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
                ComplaintDetails.Lines = -1;
                ReadMore.Text = AppResources.Read_less;
            } else {
                ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
                ComplaintDetails.Lines = 2;
                ReadMore.Text = AppResources.Read_more;
            }
        }
        /// <summary>
        /// Executes the close command.
        /// </summary>
        private async void ExecuteCloseCommandAsync()
        {
            // The message formats complaint_close_alert with the Close button's current text, so
            // it names whichever action, close or reopen, the button offers.
            bool result = await this.DisplayAlert(
                AppResources.alert,
                string.Format(AppResources.complaint_close_alert, this.Close.Text),
                AppResources.alert_yes,
                AppResources.alert_no);

            // Answering no returns without running the command.
            if (!result)
            {
                return;
            }

            // Awaiting the observable returned by Execute subscribes to it, which is what makes
            // the command run. The method finishes only after the close has completed; a failed
            // request (its error observed by the view model) leaves the user on this page.
            try { await this.ViewModel.Close.Execute(); } catch (Exception) { }
        }
        /// <summary>
        /// Backing store for ViewModel; it stays null until a view model is assigned.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
        BindableProperty.Create("ViewModel", typeof(ComplaintDetailsViewModel), typeof(ComplaintDetailsPage),null);

        public ComplaintDetailsViewModel ViewModel {
            get { return (ComplaintDetailsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The non-generic IViewFor member forwards to the typed property; assigning an object of
        /// another type throws InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ComplaintDetailsViewModel)value; }
        }
    }
}
