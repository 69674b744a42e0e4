/*
 * Builds the row template for the complaint tracker list, one row per tracker item of a reopened
 * complaint. LoadDataTemplate assigns a factory that creates a new set of views for each cell the
 * ListView asks for. Each label binds by path to that row's item, so items need
 * lastStatusChangedon, agentname, comments, filelist, attachmentVisiblity and OnClickableLabel.
 * Colours are read from application resources when a cell is created. Tapping the attachment row
 * runs the item's own command.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using eServiceXamarinFrontEnd.ViewModels;
using Splat;
using Xamarin.Forms;
using Akavache;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Forms.Internals;
using SlideOverKit;
using Rg.Plugins.Popup.Animations;
using i18n = eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.Views
{
	public partial class ReOpenedComplaintDetailsPage : ContentPage,
	IViewFor<ReOpenedComplaintDetailsViewModel>
	{
		void LoadDataTemplate()
		{
			// Each ViewCell needs its own view tree, so this is a factory and not a shared view.
			// The bindings set here resolve later against each row's BindingContext.
			ListView_ComplaintsTracker.ItemTemplate = new DataTemplate(() =>
						{
							Label ResponseOn = new Label()
							{
								Text = i18n.AppResources.ResponseonText,
								VerticalOptions = LayoutOptions.Center,
								TextColor = (Color)Application.Current.Resources["Color_Grey"]
							};
							Label ResponseOnValue = new Label()
							{
								VerticalOptions = LayoutOptions.Center,
								TextColor = (Color)Application.Current.Resources["Color_Black"]
							};
							ResponseOnValue.SetBinding(Label.TextProperty, "lastStatusChangedon");
							// 12 gives the timestamp a smaller size than the agent name at 18.
							ResponseOnValue.FontSize = 12;
							var ResponseOnLayout = new StackLayout
							{
								Orientation = StackOrientation.Horizontal,
								Children =
							{
								ResponseOn,
								ResponseOnValue
							}
							};
							Label Agent = new Label()
							{
								Text = i18n.AppResources.AgentTextYourComplaints,
								VerticalOptions = LayoutOptions.Center
							};
							Agent.TextColor = (Color)Application.Current.Resources["Color_Grey"];
							Label AgentValue = new Label()
							{
								VerticalOptions = LayoutOptions.Center
							};
							AgentValue.SetBinding(Label.TextProperty, "agentname");
							AgentValue.FontSize = 18;
							AgentValue.TextColor = (Color)Application.Current.Resources["Color_Black"];
							var AgentLayout = new StackLayout
							{
								Children =
							{
								Agent,
								AgentValue
							}
							};
							Label ResponseDetails = new Label();
							ResponseDetails.SetBinding(Label.TextProperty, "comments");
							ResponseDetails.FontSize = 15;
							ResponseDetails.TextColor = (Color)Application.Current.Resources["Color_Black"];
							var ResponseDetailsLayout = new StackLayout
							{
								Children =
							{
								ResponseDetails
							}
							};
							StackLayout DataLayout = new StackLayout
							{
								Padding = new Thickness(10, 10, 10, 0),
								Spacing = 20,
								Orientation = StackOrientation.Vertical,
								Children =
							{
								ResponseOnLayout,AgentLayout,ResponseDetailsLayout
							}
							};
							TapGestureRecognizer ClickableLabel = new TapGestureRecognizer();
							ClickableLabel.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickableLabel");
							// The "." path passes the whole row item rather than one of its
							// properties, so the command receives the tracker entry that was
							// tapped.
							ClickableLabel.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

							StackLayout attachmentLayout = new StackLayout();
							attachmentLayout.Orientation = StackOrientation.Horizontal;
							// The recognizer sits on the layout rather than the label, so a tap on
							// the icon or on the file name triggers it.
							attachmentLayout.GestureRecognizers.Add(ClickableLabel);
							// When attachmentVisiblity is false, the whole row is hidden,
							// including its tap target.
							attachmentLayout.SetBinding(StackLayout.IsVisibleProperty, "attachmentVisiblity");
							var attachmentIcon = new Image();
							attachmentIcon.Source = ImageSource.FromFile("attachment.png");
							attachmentIcon.VerticalOptions = LayoutOptions.Center;
							Label Attachment = new Label()
							{
								VerticalOptions = LayoutOptions.Center
							};
							// The indexer path shows only the first entry of filelist. Any further
							// files get no label.
							Attachment.SetBinding(Label.TextProperty, "filelist[0]");
							Attachment.FontSize = 18;
							Attachment.TextColor = (Color)Application.Current.Resources["Color_Black"];
							attachmentLayout.Children.Add(attachmentIcon);
							attachmentLayout.Children.Add(Attachment);
							DataLayout.Children.Add(attachmentLayout);
							// attachmentLayout was appended after DataLayout was built, so it is
							// the last child, below the comments.
							return new ViewCell { View = DataLayout };

						});
		}
	}
}
