/*
 * Builds the reopened-complaint page in code: a bordered details card, a tracker list and a row of
 * three buttons. Styles and colors come from application resources, and captions from translation
 * keys.
 */
namespace eServiceXamarinFrontEnd.Views
{
	using System;
	using SlideOverKit;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using ReactiveUI;
	using ReactiveUI.XamForms;
	using eServiceXamarinFrontEnd.ViewModels;
	using eServiceXamarinFrontEnd.Controls;
	using eServiceXamarinFrontEnd.Resx;

	public partial class ReOpenedComplaintDetailsPage : ContentPage, IViewFor<ReOpenedComplaintDetailsViewModel>
	{
		private Label ComplaintRefNumber;
		private Label DateofReopening;
		private Label Status;
		private Label ComplaintCategory;
		private Label DateofComplaint;
		private MultiLineLabel ComplaintDetails;
		private Label ReadMore;
		private StackLayout AttachmentStack;
		private ListView ListView_ComplaintsTracker;
		private Button Feedback;
		private Button Escalate;
		private Button Close;

		/// <summary>
		/// Reads an application-wide resource and casts it to T, so a missing key or a different
		/// type throws.
		/// </summary>
		private static T Resource<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			// Runs the translation markup extension directly from code, passing no service
			// provider.
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private void InitializeComponent()
		{
			BackgroundColor = Color.White;
			NavigationPage.SetBackButtonTitle(this, "");

			var mainLayout = new StackLayout();

			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			mainLayout.Children.Add(grid);

			var scrollContent = new StackLayout { Padding = new Thickness(20), Spacing = 10 };

			var detailsBorder = new ContentView { Style = Resource<Style>("Border_Bottom") };
			var detailsView = new ContentView { Style = Resource<Style>("InternalViewStyle"), Padding = new Thickness(10) };
			var detailsStack = new StackLayout();

			// Reference number and reopening date
			var referenceRow = new StackLayout { Padding = new Thickness(20), Orientation = StackOrientation.Horizontal };

			var referenceStack = new StackLayout();
			Grid.SetRow(referenceStack, 0);
			Grid.SetColumn(referenceStack, 0);
			referenceStack.Children.Add(new Label
			{
				Text = Translate("ComplaintReferenceNumberTextReOpened"),
				TextColor = Resource<Color>("Color_Grey")
			});
			ComplaintRefNumber = new Label
			{
				Text = "3213",
				FontSize = 18,
				TextColor = Resource<Color>("Color_LightGreen")
			};
			referenceStack.Children.Add(ComplaintRefNumber);
			referenceRow.Children.Add(referenceStack);

			var reopenDateStack = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
			Grid.SetRow(reopenDateStack, 0);
			Grid.SetColumn(reopenDateStack, 1);
			reopenDateStack.Children.Add(new Label
			{
				Text = Translate("ComplaintRe-opendateText"),
				TextColor = Resource<Color>("Color_Grey")
			});
			DateofReopening = new Label
			{
				Text = "10, May 2017",
				FontSize = 18,
				TextColor = Resource<Color>("Color_Black")
			};
			reopenDateStack.Children.Add(DateofReopening);
			referenceRow.Children.Add(reopenDateStack);
			detailsStack.Children.Add(referenceRow);

			// Status
			var statusOuter = new StackLayout();
			var statusBorder = new ContentView { Style = Resource<Style>("Border_Bottom") };
			var statusView = new ContentView { Style = Resource<Style>("InternalViewStyle") };
			var statusStack = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 0, 0, 0) };
			statusStack.Children.Add(new Label
			{
				Text = Translate("StatusTextWithColon"),
				VerticalOptions = LayoutOptions.Center,
				TextColor = Resource<Color>("Color_Grey")
			});
			Status = new Label
			{
				Text = "Auto Closed , Re-Opened",
				FontSize = 18,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Resource<Color>("Color_Black")
			};
			statusStack.Children.Add(Status);
			statusView.Content = statusStack;
			statusBorder.Content = statusView;
			statusOuter.Children.Add(statusBorder);
			detailsStack.Children.Add(statusOuter);

			// Category and complaint date
			var categoryRow = new StackLayout { Padding = new Thickness(20), Orientation = StackOrientation.Horizontal };

			var categoryStack = new StackLayout();
			Grid.SetRow(categoryStack, 0);
			Grid.SetColumn(categoryStack, 0);
			categoryStack.Children.Add(new Label
			{
				Text = Translate("ComplaintCategoryTextReOpened"),
				TextColor = Resource<Color>("Color_Grey")
			});
			ComplaintCategory = new Label
			{
				Text = "Claim Related",
				FontSize = 18,
				TextColor = Resource<Color>("Color_Black")
			};
			categoryStack.Children.Add(ComplaintCategory);
			categoryRow.Children.Add(categoryStack);

			var complaintDateStack = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
			Grid.SetRow(complaintDateStack, 0);
			Grid.SetColumn(complaintDateStack, 1);
			complaintDateStack.Children.Add(new Label
			{
				Text = Translate("DateofComplaintTextReOpened"),
				TextColor = Resource<Color>("Color_Grey")
			});
			DateofComplaint = new Label
			{
				Text = "02, May 2017",
				FontSize = 18,
				TextColor = Resource<Color>("Color_Black")
			};
			complaintDateStack.Children.Add(DateofComplaint);
			categoryRow.Children.Add(complaintDateStack);
			detailsStack.Children.Add(categoryRow);

			// Complaint details
			var complaintDetailsStack = new StackLayout { Padding = new Thickness(20) };
			complaintDetailsStack.Children.Add(new Label
			{
				Text = Translate("ComplaintDetailsText"),
				TextColor = Resource<Color>("Color_Grey")
			});
			ComplaintDetails = new MultiLineLabel
			{
				Text = "My claim was Rejected because the policy did not cover my son. I was told that the..",
				FontSize = 20,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Resource<Color>("Color_Black")
			};
			ComplaintDetails.SetValue(MultiLineLabel.LinesProperty, 2);
			complaintDetailsStack.Children.Add(ComplaintDetails);
			ReadMore = new Label
			{
				Text = "Read more",
				TextColor = Resource<Color>("Color_SkyBlue")
			};
			complaintDetailsStack.Children.Add(ReadMore);
			detailsStack.Children.Add(complaintDetailsStack);

			AttachmentStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(20),
				IsVisible = false
			};
			detailsStack.Children.Add(AttachmentStack);

			detailsView.Content = detailsStack;
			detailsBorder.Content = detailsView;
			scrollContent.Children.Add(detailsBorder);

			ListView_ComplaintsTracker = new ListView
			{
				HasUnevenRows = true,
			};
			LoadDataTemplate();
			scrollContent.Children.Add(ListView_ComplaintsTracker);

			mainLayout.Children.Add(new ScrollView { Content = scrollContent });

			// Action buttons
			var buttonStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Resource<Color>("Color_LightGrey"),
				Padding = new Thickness(20)
			};

			Feedback = new Button
			{
				Text = Translate("FeedbackButtonText"),
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Resource<Color>("Color_LightGrey"),
				TextColor = Resource<Color>("Color_Black")
			};
			Grid.SetRow(Feedback, 0);
			Grid.SetColumn(Feedback, 0);
			buttonStack.Children.Add(Feedback);

			Escalate = new Button
			{
				Text = Translate("EscalateButtonText"),
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Resource<Color>("Color_LightGrey"),
				TextColor = Resource<Color>("Color_Black")
			};
			Grid.SetRow(Escalate, 0);
			Grid.SetColumn(Escalate, 1);
			buttonStack.Children.Add(Escalate);

			Close = new Button
			{
				Text = Translate("CloseButtonText"),
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Resource<Color>("Color_Green"),
				TextColor = Resource<Color>("Color_White")
			};
			Grid.SetRow(Close, 0);
			Grid.SetColumn(Close, 2);
			buttonStack.Children.Add(Close);

			mainLayout.Children.Add(buttonStack);

			Content = mainLayout;
		}
	}
}
