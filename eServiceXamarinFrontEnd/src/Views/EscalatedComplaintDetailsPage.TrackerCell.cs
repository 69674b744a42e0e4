/*
 * Builds, in code, the list cell that shows one escalated-complaint response, and resolves the
 * colors it uses. CreateResponseCell stacks four rows (response date, agent, comment text,
 * attachment) whose labels bind by property name to the item in the cell's binding context, so
 * that item must expose those properties. GetResourceColor checks the page's resources before the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Net.Http;
using eServiceXamarinFrontEnd.Constants;
using ModernHttpClient;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using ReactiveUI;
using System.Reactive.Disposables;
using eServiceXamarinFrontEnd.ViewModels;

namespace eServiceXamarinFrontEnd.Views
{
	public partial class EscalatedComplaintDetailsPage : ContentPage, IViewFor<EscalatedComplaintDetailsViewModel>
	{
		private ViewCell CreateResponseCell()
		{
			var responseOnCaption = new Label
			{
				Text = Translate("ResponseonText"),
				VerticalOptions = LayoutOptions.Center,
				TextColor = GetResourceColor("Color_Grey")
			};

			var responseOn = new Label
			{
				FontSize = 12,
				VerticalOptions = LayoutOptions.Center,
				TextColor = GetResourceColor("Color_Black")
			};
			// Binding paths are plain strings, so a renamed property on the item leaves the label
			// empty instead of failing at build time.
			responseOn.SetBinding(Label.TextProperty, "lastStatusChangedon");

			var responseOnRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			responseOnRow.Children.Add(responseOnCaption);
			responseOnRow.Children.Add(responseOn);

			var agentCaption = new Label
			{
				Text = Translate("AgentTextYourComplaints"),
				VerticalOptions = LayoutOptions.Center,
				TextColor = GetResourceColor("Color_Grey")
			};

			var agent = new Label
			{
				FontSize = 18,
				VerticalOptions = LayoutOptions.Center,
				TextColor = GetResourceColor("Color_Black")
			};
			agent.SetBinding(Label.TextProperty, "agentname");

			var agentRow = new StackLayout();
			agentRow.Children.Add(agentCaption);
			agentRow.Children.Add(agent);

			var responseDetails = new Label
			{
				FontSize = 15,
				TextColor = GetResourceColor("Color_Black")
			};
			responseDetails.SetBinding(Label.TextProperty, "comments");

			var responseDetailsRow = new StackLayout();
			responseDetailsRow.Children.Add(responseDetails);

			var attachmentRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			// Icon and file name sit in one row, so this flag hides or shows them together.
			attachmentRow.SetBinding(VisualElement.IsVisibleProperty, "attachmentVisiblity");

			var attachmentTap = new TapGestureRecognizer();
			attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickableLabel");
			// The "." path passes the bound response item itself as the command parameter, not
			// just its file name.
			attachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			attachmentRow.GestureRecognizers.Add(attachmentTap);

			var attachmentIcon = new Image
			{
				Source = "attachment.png",
				VerticalOptions = LayoutOptions.Center
			};
			attachmentRow.Children.Add(attachmentIcon);

			var responseAttachment = new Label
			{
				FontSize = 18,
				VerticalOptions = LayoutOptions.Center,
				TextColor = GetResourceColor("Color_Black")
			};
			// The indexed path shows only the first entry of filelist.
			responseAttachment.SetBinding(Label.TextProperty, "filelist[0]");
			attachmentRow.Children.Add(responseAttachment);

			var content = new StackLayout
			{
				Padding = new Thickness(10, 10, 10, 0),
				Spacing = 20
			};
			content.Children.Add(responseOnRow);
			content.Children.Add(agentRow);
			content.Children.Add(responseDetailsRow);
			content.Children.Add(attachmentRow);

			return new ViewCell
			{
				View = content
			};
		}

		private Color GetResourceColor(string key)
		{
			object value;
			// Checking the page first lets a page-level key override an application key with the
			// same name.
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return (Color)value;
			}
			// A key missing here too makes the indexer throw, and a value that is not a Color
			// fails the cast.
			return (Color)Application.Current.Resources[key];
		}
	}
}
