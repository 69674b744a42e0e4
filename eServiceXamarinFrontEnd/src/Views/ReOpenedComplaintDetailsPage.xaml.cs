/*
 * Shows one reopened complaint and keeps its controls in step with a ReactiveUI view model held in
 * a bindable property. The constructor wires everything once: two-way field bindings, command
 * bindings, and WhenAnyValue subscriptions that marshal to the main thread before changing
 * tracker-list, attachment, close/reopen and read-more controls. Read-more state lives only in the
 * ReadMore label's text, which OnLabelClicked flips. The Close button asks for confirmation before
 * running the view model's Close command.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Constants;

namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReOpenedComplaintDetailsPage : ContentPage, IViewFor<ReOpenedComplaintDetailsViewModel>
	{
		public ReOpenedComplaintDetailsPage()
		{
			// Must run before the bindings below, because it creates the named controls they
			// reference.
			InitializeComponent();

			this.Bind(ViewModel, vm => vm.ComplaintRefNumber, v => v.ComplaintRefNumber.Text);
			// The reference number's colour comes from the view model's ColorCode.
			this.Bind(ViewModel, vm => vm.ColorCode, v => v.ComplaintRefNumber.TextColor);
			this.Bind(ViewModel, vm => vm.DateofComplaint, v => v.DateofComplaint.Text);
			this.Bind(ViewModel, vm => vm.DateofReopening, v => v.DateofReopening.Text);
			this.Bind(ViewModel, vm => vm.Status, v => v.Status.Text);
			this.Bind(ViewModel, vm => vm.ComplaintCategory, v => v.ComplaintCategory.Text);
			this.Bind(ViewModel, vm => vm.ComplaintDetails, v => v.ComplaintDetails.Text);

			this.BindCommand(ViewModel, vm => vm.Escalate, v => v.Escalate);

			this.BindCommand(ViewModel, vm => vm.Feedback, v => v.Feedback);

			// Escalate is enabled only while CanEscalate is true.
			this.WhenAnyValue(x => x.ViewModel.CanEscalate)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(canEscalate => Escalate.IsEnabled = canEscalate);

				// DistinctUntilChanged reacts only when a different value arrives, and clearing
				// ItemsSource to null first makes the ListView drop its old rows before taking the
				// new collection.
				this.WhenAnyValue(x => x.ViewModel.TrackedComplaints)

										.DistinctUntilChanged()

										.ObserveOn(RxApp.MainThreadScheduler)

										.Subscribe(complaints =>

										{
											this.ListView_ComplaintsTracker.ItemsSource = null;

											this.ListView_ComplaintsTracker.ItemsSource = complaints;
											// A null or empty tracker collection hides the list
											// entirely.
											if (complaints == null || complaints.Count == 0)
											{

												this.ListView_ComplaintsTracker.IsVisible = false;
											}
											else
											{
												this.ListView_ComplaintsTracker.IsVisible = true;
											}
										


										});

			// The same Close button doubles as the reopen action; when closed it shows the reopen
			// text and Escalate is hidden.
			this.WhenAnyValue(x => x.ViewModel.IsClosed)
                          .ObserveOn(RxApp.MainThreadScheduler)
                          .Subscribe(isClosed =>
                                     {
                                         Escalate.IsVisible = !isClosed;
                                         Close.Text = isClosed ? AppResources.Reopenbuttontext:AppResources.CloseButtonText;
                                     });

            Close.Clicked += Close_Clicked;
            // Null or empty attachment lists are filtered out; each name then adds an icon and a
            // name label to AttachmentStack.
            this.WhenAnyValue(x => x.ViewModel.ComplaintAttachment).Where(x => x != null && x.Count() != 0).ObserveOn(RxApp.MainThreadScheduler).Subscribe(attachmentlist =>
            {
                    attachmentlist.ToObservable().Subscribe(item =>
                    {
                        AttachmentStack.Children.Add(new Image()
                        {
                            Source = "attachment.png",
                            VerticalOptions = LayoutOptions.Center

                        });

						AttachmentStack.Children.Add(new Label()
						{
							Text = item,
							VerticalOptions = LayoutOptions.Center,
							FontSize = 14,
							TextColor = Color.Black
						});
					

						// The tap goes on the name label, so it opens that attachment only.
						AttachmentStack.Children.Last().GestureRecognizers.Add(new TapGestureRecognizer
							{
								Command = new Command(() =>
								{
									// ViewModel is read at tap time. A name such as "a b.pdf" is
									// escaped to "a%20b.pdf" and the URL becomes
									// resturl/Upload/folder/a%20b.pdf.
									Device.OpenUri(new Uri(PatternStrings.resturl+"/Upload/" +ViewModel.AttachmentFolder+"/"+Uri.EscapeDataString(item)));
								}),
							});
                        // The stack becomes visible only once an attachment has been added.
                        AttachmentStack.IsVisible = true;

                    });
            });

				ReadMore.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = new Command(() =>
					{
						this.OnLabelClicked();
					}),
				});
				// Text longer than 120 characters starts clamped to two lines with Read more
				// shown; 120 or fewer shows in full with ReadMore hidden. Lines = -1 means no line
				// limit.
				this.WhenAnyValue(x => x.ViewModel.ComplaintDetails).ObserveOn(RxApp.MainThreadScheduler).Subscribe(detailtext =>
    {
        if (detailtext != null && detailtext.Length > 120)
        {
            ComplaintDetails.Lines = 2;
            ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
            ReadMore.IsVisible = true;

        }
        else
        {
            ComplaintDetails.Lines = -1;
            ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
            ReadMore.IsVisible = false;

        }
    });
		}



		private void OnLabelClicked()
		{
			// The label's current text is the toggle state: Read more expands, anything else
			// collapses back to two lines.
			if (this.ReadMore.Text == AppResources.Read_more)
			{
				this.ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
				this.ComplaintDetails.Lines = -1;
				this.ReadMore.Text = AppResources.Read_less;
			}
			else
			{
				this.ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
				this.ComplaintDetails.Lines = 2;
				this.ReadMore.Text = AppResources.Read_more;
			}

		}
        async void Close_Clicked(object sender, EventArgs e)
        {
            // The prompt is formatted with the button's current text, so it names whichever
            // action, close or reopen, is about to run.
            var result = await DisplayAlert(AppResources.alert, string.Format(AppResources.complaint_close_alert, Close.Text),
                                        AppResources.alert_yes, AppResources.alert_no);

            if (result)
            {
                // Awaiting the command's observable waits for it to finish before the handler
                // returns; a failed request leaves the user on this page.
                try { await ViewModel.Close.Execute(null); } catch (Exception) { }
            }

        }
        /// <summary>
        /// Storing the view model as a bindable property lets WhenAnyValue(x =&gt; x.ViewModel...)
        /// see a new view model being assigned; binding defaults to two-way.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(ReOpenedComplaintDetailsViewModel), typeof(ReOpenedComplaintDetailsPage), null, BindingMode.TwoWay);

        public ReOpenedComplaintDetailsViewModel ViewModel
        {
            get { return (ReOpenedComplaintDetailsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // A value of another type throws InvalidCastException here.
            set { ViewModel = (ReOpenedComplaintDetailsViewModel)value; }
        }
	}
}
