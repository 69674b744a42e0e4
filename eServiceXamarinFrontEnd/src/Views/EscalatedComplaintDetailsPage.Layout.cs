/*
 * Builds the escalated complaint page in code: labelled fields with sample values, a hidden
 * attachment row and a tracker list inside a scroll view, then a close button bar. The fields
 * below hold the controls that other code fills in.
 */
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
	public partial class EscalatedComplaintDetailsPage : ContentPage, IViewFor<EscalatedComplaintDetailsViewModel>, IViewFor
	{
		private Label ComplaintRefNumber;
		private Label DateofComplaint;
		private Label DateofEscalated;
		private Label Status;
		private Label ComplaintCategory;
		private MultiLineLabel ComplaintDetails;
		private Label ReadMore;
		private StackLayout AttachmentStack;
		private ListView ListView_ComplaintsTracker;
		private Button Close;

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private static T Resource<T>(string key)
		{
			// Throws if the key is missing or holds another type.
			return (T)Application.Current.Resources[key];
		}

		private void InitializeComponent()
		{
			BackgroundColor = Color.White;
			NavigationPage.SetBackButtonTitle(this, "");

			var root = new StackLayout();

			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			root.Children.Add(grid);

			var scroll = new ScrollView();
			var scrollContent = new StackLayout { Padding = new Thickness(20), Spacing = 10 };

			var detailsBorder = new ContentView { Style = Resource<Style>("Border_Bottom") };
			var detailsView = new ContentView { Style = Resource<Style>("InternalViewStyle"), Padding = new Thickness(10) };
			var details = new StackLayout();

			// Reference number and complaint date
			var referenceRow = new StackLayout { Padding = new Thickness(20), Orientation = StackOrientation.Horizontal };

			var referenceStack = new StackLayout();
			Grid.SetRow(referenceStack, 0);
			Grid.SetColumn(referenceStack, 0);
			referenceStack.Children.Add(new Label
			{
				Text = Translate("ComplaintReferenceNumberTextEscalated"),
				TextColor = Resource<Color>("Color_Grey")
			});
			ComplaintRefNumber = new Label
			{
				Text = "3435",
				FontSize = 20,
				TextColor = Resource<Color>("Color_orange")
			};
			referenceStack.Children.Add(ComplaintRefNumber);
			referenceRow.Children.Add(referenceStack);

			var complaintDateStack = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
			Grid.SetRow(complaintDateStack, 0);
			Grid.SetColumn(complaintDateStack, 1);
			complaintDateStack.Children.Add(new Label
			{
				Text = Translate("DateofComplaintTextEscalated"),
				TextColor = Resource<Color>("Color_Grey")
			});
			DateofComplaint = new Label
			{
				Text = "01, May 2017",
				FontSize = 12,
				TextColor = Resource<Color>("Color_Black")
			};
			complaintDateStack.Children.Add(DateofComplaint);
			referenceRow.Children.Add(complaintDateStack);
			details.Children.Add(referenceRow);

			// Escalation date
			var escalationRow = new StackLayout { Padding = new Thickness(20), Orientation = StackOrientation.Horizontal };
			var escalationStack = new StackLayout();
			Grid.SetRow(escalationStack, 0);
			Grid.SetColumn(escalationStack, 0);
			escalationStack.Children.Add(new Label
			{
				Text = Translate("ComplaintEscalationdateText"),
				TextColor = Resource<Color>("Color_Grey")
			});
			DateofEscalated = new Label
			{
				Text = "10, May 2017",
				FontSize = 18,
				TextColor = Resource<Color>("Color_Black")
			};
			escalationStack.Children.Add(DateofEscalated);
			escalationRow.Children.Add(escalationStack);
			details.Children.Add(escalationRow);

			// Status
			var statusOuter = new StackLayout();
			var statusBorder = new ContentView { Style = Resource<Style>("Border_Bottom") };
			var statusView = new ContentView { Style = Resource<Style>("InternalViewStyle") };
			var statusRow = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 0, 0, 0) };
			statusRow.Children.Add(new Label
			{
				Text = Translate("StatusTextWithColon"),
				VerticalOptions = LayoutOptions.Center,
				TextColor = Resource<Color>("Color_Grey")
			});
			Status = new Label
			{
				Text = "Unresolved",
				FontSize = 18,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Resource<Color>("Color_Black")
			};
			statusRow.Children.Add(Status);
			statusView.Content = statusRow;
			statusBorder.Content = statusView;
			statusOuter.Children.Add(statusBorder);
			details.Children.Add(statusOuter);

			// Category
			var categoryRow = new StackLayout { Padding = new Thickness(20), Orientation = StackOrientation.Horizontal };
			var categoryStack = new StackLayout();
			Grid.SetRow(categoryStack, 0);
			Grid.SetColumn(categoryStack, 0);
			categoryStack.Children.Add(new Label
			{
				Text = Translate("ComplaintCategoryTextEscalated"),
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
			details.Children.Add(categoryRow);

			// Complaint details
			var descriptionStack = new StackLayout { Padding = new Thickness(20) };
			descriptionStack.Children.Add(new Label
			{
				Text = Translate("Complaint DetailsText"),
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
			descriptionStack.Children.Add(ComplaintDetails);
			ReadMore = new Label
			{
				Text = "Read more",
				TextColor = Resource<Color>("Color_SkyBlue")
			};
			descriptionStack.Children.Add(ReadMore);
			details.Children.Add(descriptionStack);

			// Attachments
			AttachmentStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(20),
				IsVisible = false
			};
			details.Children.Add(AttachmentStack);

			detailsView.Content = details;
			detailsBorder.Content = detailsView;
			scrollContent.Children.Add(detailsBorder);

			// Complaint tracker
			ListView_ComplaintsTracker = new ListView { HasUnevenRows = true };
			ListView_ComplaintsTracker.ItemTemplate = new DataTemplate(CreateResponseCell);
			scrollContent.Children.Add(ListView_ComplaintsTracker);

			scroll.Content = scrollContent;
			root.Children.Add(scroll);

			// Close button bar
			var buttonBar = new StackLayout
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Resource<Color>("Color_LightGrey"),
				Padding = new Thickness(20)
			};
			Close = new Button
			{
				Text = Translate("ClosetheComplaintButtonText"),
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Resource<Color>("Color_Green"),
				TextColor = Resource<Color>("Color_White")
			};
			buttonBar.Children.Add(Close);
			root.Children.Add(buttonBar);

			Content = root;
		}
	}
}
