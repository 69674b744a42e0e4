/*
 * Shows one escalated complaint. Two-way bindings copy the view model's text and colour into
 * labels. WhenAnyValue subscriptions rebuild the tracker list, the close/reopen caption, the
 * attachment row and the details truncation whenever the matching view model property changes, and
 * each switches to the main thread before touching controls. The Close button asks for
 * confirmation and then runs the view model's Close command, while the ReadMore label switches the
 * details between two lines and full text.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EscalatedComplaintDetailsPage : ContentPage, IViewFor<EscalatedComplaintDetailsViewModel>
	{
		public EscalatedComplaintDetailsPage()
		{
			InitializeComponent();

			//binding block
			this.Bind(ViewModel, vm => vm.ComplaintRefNumber, v => v.ComplaintRefNumber.Text);
			this.Bind(ViewModel, vm => vm.ColorCode, v => v.ComplaintRefNumber.TextColor);
			this.Bind(ViewModel, vm => vm.DateofComplaint, v => v.DateofComplaint.Text);
			this.Bind(ViewModel, vm => vm.DateofEscalated, v => v.DateofEscalated.Text);
			this.Bind(ViewModel, vm => vm.Status, v => v.Status.Text);
			this.Bind(ViewModel, vm => vm.ComplaintCategory, v => v.ComplaintCategory.Text);
			this.Bind(ViewModel, vm => vm.ComplaintDetails, v => v.ComplaintDetails.Text);

			//subscribing block

			this.WhenAnyValue(x => x.ViewModel.TrackedComplaints)
			   .ObserveOn(RxApp.MainThreadScheduler)
			   .Subscribe(complaints =>
			   {
				   // Clearing the source first makes the ListView reload even when the same
				   // collection object is assigned again.
				   ListView_ComplaintsTracker.ItemsSource = null;
				   ListView_ComplaintsTracker.ItemsSource = complaints;
				   // An empty tracker list hides the ListView entirely instead of leaving an empty
				   // frame.
				   if (complaints.Count == 0)
				   {
					   ListView_ComplaintsTracker.IsVisible = false;
				   }
				   else
				   {
					   ListView_ComplaintsTracker.IsVisible = true;
				   }
			   });

			this.WhenAnyValue(x => x.ViewModel.IsClosed)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(isClosed =>
				{
					// A closed complaint offers reopen and an open one offers close; Close_Clicked
					// reuses this caption in its confirmation text.
					Close.Text = isClosed? AppResources.Reopenbuttontext : AppResources.CloseButtonText;
				});

			//event block
            Close.Clicked += Close_Clicked;

			// The filter drops null or empty attachment lists, so the row stays hidden until at
			// least one name arrives.
			this.WhenAnyValue(x => x.ViewModel.ComplaintAttachment)
				.Where(x => x != null && x.Count() != 0)
			    .ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(attachmentlist =>
				{
					// For each attachment name an icon and then a label are appended, so the row
					// holds icon/label pairs in list order.
					attachmentlist.ToObservable().Subscribe(item =>
					{
						AttachmentStack.Children.Add(new Image
						{
							Source = "attachment.png",
							VerticalOptions = LayoutOptions.Center
						});
						AttachmentStack.Children.Add(new Label
						{
							Text = item,
							VerticalOptions = LayoutOptions.Center,
							FontSize = 14,
							TextColor = Color.Black
						});
						// The tap goes on the name label, so it opens that attachment only.
						AttachmentStack.Children.Last().GestureRecognizers.Add(new TapGestureRecognizer()
						{
							Command = new Command(() =>
							{
								// The URL joins the REST base, "/Upload/", the view model's folder
								// and the escaped file name; for example, "my file.pdf" becomes
								// "my%20file.pdf".
								Device.OpenUri(new Uri(PatternStrings.resturl + "/Upload/" 
								+ ViewModel.AttachmentFolder
								+ "/"
								+ Uri.EscapeDataString(item)));
							})
						});
						AttachmentStack.IsVisible = true;
					});
				});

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
					// Details longer than 120 characters start collapsed to two lines with
					// ReadMore shown, so 150 characters collapse while 120 stay fully wrapped.
					if (detailtext.Length > 120)
					{
						ComplaintDetails.Lines = 2;
						ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
						ReadMore.IsVisible = true;
					}
					else
					{
						// A Lines value of -1 removes the line limit.
						ComplaintDetails.Lines = -1;
						ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
						ReadMore.IsVisible = false;
					}
				});


		}

		/// <summary>
		/// The ReadMore caption decides the direction: Read_more expands the details and switches
		/// the caption to Read_less, and any other caption collapses them back to two lines.
		/// </summary>
		private void OnLabelClicked()
		{
			if (ReadMore.Text == AppResources.Read_more)
			{
				ComplaintDetails.LineBreakMode = LineBreakMode.WordWrap;
				ComplaintDetails.Lines = -1;
				ReadMore.Text = AppResources.Read_less;
			}
			else
			{
				ComplaintDetails.LineBreakMode = LineBreakMode.TailTruncation;
				ComplaintDetails.Lines = 2;
				ReadMore.Text = AppResources.Read_more;
			}
		}

		/// <summary>
		/// Being async void, it catches a failed Close itself (the view model observes the error),
		/// so the user stays on this page.
		/// </summary>
		async void Close_Clicked(object sender, EventArgs e)
		{
			// The current Close caption is formatted into the alert, so one prompt serves both
			// close and reopen, and only the yes answer runs the command.
			if (await DisplayAlert(AppResources.alert, String.Format(AppResources.complaint_close_alert, Close.Text), AppResources.alert_yes, AppResources.alert_no))
				try { await ViewModel.Close.Execute(); } catch (Exception) { }
		}

		#region IViewFor

		/// <summary>
		/// Bindable backing store for ViewModel; setting it makes the WhenAnyValue chains in the
		/// constructor emit for the new view model.
		/// </summary>
		public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
			"ViewModel",
			typeof(EscalatedComplaintDetailsViewModel),
			typeof(EscalatedComplaintDetailsPage),
			default(EscalatedComplaintDetailsViewModel),
			BindingMode.TwoWay, null, null, null, null);

		public EscalatedComplaintDetailsViewModel ViewModel
		{
			get { return (EscalatedComplaintDetailsViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			// The cast throws InvalidCastException if an object of another type is assigned
			// through the interface.
			set { ViewModel = (EscalatedComplaintDetailsViewModel)value; }
		}

		#endregion
	}
}
