/*
 * Displays one suggestion or complaint record and keeps the page in step with its view model
 * through ReactiveUI. The constructor binds the text fields and the escalate, feedback and print
 * commands. It then subscribes to view-model properties so that the buttons, tracker list,
 * attachment links and truncated details label update on the main thread. The close button asks
 * for confirmation before running the view model's close command, and its caption becomes the
 * re-open action once the record is closed.
 */
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.ViewModels;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using eServiceXamarinFrontEnd.Constants;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuggestionsDetailsPage : ContentPage, IViewFor<SuggestionsDetailsViewModel>
    {
		private bool isComplaintClosed = false;

        public SuggestionsDetailsPage()
        {
            InitializeComponent();

			// Two-way bindings; the reference number's text colour also follows the view model's
			// ColorCode.
			this.Bind(ViewModel, x => x.ComplaintRefNumber, x => x.ComplaintRefNumber.Text);
			this.Bind(ViewModel, x => x.ColorCode, x => x.ComplaintRefNumber.TextColor);
			this.Bind(ViewModel, x => x.DateofComplaint, x => x.DateofComplaint.Text);
			
			this.Bind(ViewModel, x => x.Status, x => x.Status.Text);
			this.Bind(ViewModel, x => x.ComplaintCategory, x => x.ComplaintCategory.Text);
			this.Bind(ViewModel, x => x.ComplaintDetails, x => x.ComplaintDetails.Text);

			this.BindCommand(ViewModel, vm => vm.Escalate, v => v.Escalate);
			this.BindCommand(ViewModel, vm => vm.Feedback, v => v.Feedback);
			this.BindCommand(ViewModel, vm => vm.Print, v => v.Print);

			
			// Close stays disabled while the view model reports loading, so the close flow cannot
			// start during a request.
			this.WhenAnyValue(x => x.ViewModel.IsLoading)
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(busy =>
			{
				Close.IsEnabled = !busy;
			});

			Feedback.IsVisible = false;


			this.WhenAnyValue(x => x.ViewModel.CanEscalate)
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(canEscalate =>
			{
				Escalate.IsEnabled = canEscalate;
			});


			this.WhenAnyValue(x => x.ViewModel.TrackedComplaints)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(complaints =>
				{
					// The source is cleared before each update; an empty collection hides the list
					// rather than showing it with no rows.
					ListView_ComplaintsTracker.ItemsSource = null;
					
					if (complaints.Count == 0)
					{
						ListView_ComplaintsTracker.IsVisible = false;
					}
					else
					{
						ListView_ComplaintsTracker.ItemsSource = complaints;
						ListView_ComplaintsTracker.IsVisible = true;
					}
				});

			this.WhenAnyValue(x => x.ViewModel.IsClosed)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(isClosed =>
				{
					Escalate.IsVisible = !isClosed;
					Close.Text = isClosed ? "Re-Open" : AppResources.CloseButtonText;
					isComplaintClosed = isClosed;
				});

				
			// Only non-empty attachment lists pass the filter; each name adds an icon and a
			// tappable label to AttachmentStack, and the stack becomes visible once an item is
			// added.
			this.WhenAnyValue(x => x.ViewModel.ComplaintAttachment)
			    .Where((x) => x != null && x.Count() != 0)
			    .ObserveOn(RxApp.MainThreadScheduler)
			    .Subscribe(attachmentlist =>
				{
					attachmentlist.ToObservable().Subscribe(item =>
					{
						AttachmentStack.Children.Add(new Image
						{
							Source = "attachment.png",
							VerticalOptions = LayoutOptions.Center
						});

						AttachmentStack.Children.Add(new Label
						{
							Text = item ,
							VerticalOptions = LayoutOptions.Center ,
							FontSize = 14 , TextColor = Color.Black
						});

						// The tap goes on the name label, so it opens that attachment only.
						AttachmentStack.Children.Last().GestureRecognizers.Add(new TapGestureRecognizer
						{
							Command = new Command(() =>
							{
								// Builds the download address from the service base URL, the
								// attachment folder and the escaped file name, so a name such as
								// "a b.pdf" is sent as "a%20b.pdf".
								Device.OpenUri(new Uri(PatternStrings.resturl + "/Upload/" + ViewModel.AttachmentFolder + "/" + Uri.EscapeDataString(item)));
							})
						});
						AttachmentStack.IsVisible = true;
					});
				});
				
			Close.Clicked += OnClose;

			ReadMore.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(() =>
				{
					OnLabelClicked();
				})
			});

			this.WhenAnyValue(x => x.ViewModel.ComplaintDetails)
			     .ObserveOn(RxApp.MainThreadScheduler)
			     .Subscribe(detailtext =>
				  {
					  // Text over 120 characters starts collapsed to two tail-truncated lines with
					  // Read more shown; 150 characters collapses, while exactly 120 shows in full
					  // (Lines -1 means no limit) and hides the link.
					  if (detailtext.Length > 120)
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

			// Escalate.IsVisible is also written by the IsClosed subscription; whichever of the
			// two emits last decides the button's visibility.
			this.WhenAnyValue(x => x.ViewModel.IsPolicyHolder)
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(isHolder => {
				Escalate.IsVisible = isHolder;
			});
	}

	/// <summary>
	/// Toggles on ReadMore's current caption: "Read more" expands to unlimited word-wrapped lines
	/// and switches the caption to "less", and any other caption collapses back to two truncated
	/// lines.
	/// </summary>
	void OnLabelClicked()
        {
            if (ReadMore.Text == "Read more")
            {
                ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
                ComplaintDetails.Lines = -1;
                ReadMore.Text = "less";
            }
            else
            {
                ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
                ComplaintDetails.Lines = 2;
                ReadMore.Text = "Read more";
            }
        }

        /// <summary>
        /// Handler for the close control; async void so the confirmation dialog can be awaited
        /// without blocking the UI thread. A failed close command is caught here.
        /// </summary>
        async void OnClose(object sender, EventArgs args) {
            // The prompt is formatted with the close button's current caption, so the same dialog
            // asks about closing or re-opening.
            if (await DisplayAlert(AppResources.alert, string.Format(AppResources.suggestion_close_alert,Close.Text), AppResources.alert_yes, AppResources.alert_no))
            {
                // Runs only when the user answers yes; a no or dismissed dialog leaves the case
                // open, and so does a failed request.
                try { await ViewModel.Close.Execute(null); } catch (Exception) { }
            }
        }


        /// <summary>
        /// One-way bindable property that stores the view model; both the typed and the IViewFor
        /// accessors read and write through it.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(SuggestionsDetailsViewModel), typeof(SuggestionsDetailsPage),
                null, BindingMode.OneWay);


		public SuggestionsDetailsViewModel ViewModel
		{
			get => (SuggestionsDetailsViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty , value);
		}

		object IViewFor.ViewModel
		{
			get => ViewModel;
			// A value that is not a SuggestionsDetailsViewModel throws InvalidCastException here,
			// while null passes through.
			set => ViewModel = (SuggestionsDetailsViewModel)value;
		}


	}
}
