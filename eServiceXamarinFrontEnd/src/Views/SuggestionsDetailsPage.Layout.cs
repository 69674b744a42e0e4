/*
 * Builds the suggestion details page entirely in code. A header grid comes first, then a scrolling
 * column with the reference number, date, status and print button, category, truncated details
 * with a read-more label, a hidden attachment row and a response list, and then a bottom row of
 * feedback, escalate and close buttons. InitializeComponent assigns the named fields.
 * CreateResponseCell supplies the list's item template. Label text comes from the translation
 * extension, and colors and styles come from the application resources, so those keys must exist
 * before the page is built.
 */
using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Resx;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
    public partial class SuggestionsDetailsPage : ContentPage, IViewFor<ViewModels.SuggestionsDetailsViewModel>
    {
        private Label ComplaintRefNumber;
        private Label DateofComplaint;
        private Label Status;
        private RoundedButton Print;
        private Label ComplaintCategory;
        private MultiLineLabel ComplaintDetails;
        private Label ReadMore;
        private StackLayout AttachmentStack;
        /// <summary>
        /// Each row of this list is built by CreateResponseCell and bound to one item of the list's
        /// source.
        /// </summary>
        private ListView ListView_ComplaintsTracker;
        private Button Feedback;
        private Button Escalate;
        private Button Close;

        /// <summary>
        /// This builds the whole page in code and assigns the named controls. It must run before
        /// the bindings, which all dereference those fields.
        /// </summary>
        void InitializeComponent()
        {
            this.BackgroundColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");

            var rootStack = new StackLayout();

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rootStack.Children.Add(headerGrid);

            var contentStack = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 20),
                Spacing = 10
            };

            var detailsStack = new StackLayout();

            // Reference number and date
            var referenceRow = new StackLayout
            {
                Padding = new Thickness(20),
                Orientation = StackOrientation.Horizontal
            };

            var referenceStack = new StackLayout();
            Grid.SetRow(referenceStack, 0);
            Grid.SetColumn(referenceStack, 0);
            referenceStack.Children.Add(new Label
            {
                Text = Translate("Suggestions_ReferenceNumberText"),
                TextColor = ResourceColor("Color_Grey")
            });
            ComplaintRefNumber = new Label
            {
                Text = "3435",
                FontSize = 20,
                TextColor = ResourceColor("Color_orange")
            };
            referenceStack.Children.Add(ComplaintRefNumber);
            referenceRow.Children.Add(referenceStack);

            var dateStack = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            Grid.SetRow(dateStack, 0);
            Grid.SetColumn(dateStack, 1);
            dateStack.Children.Add(new Label
            {
                Text = Translate("Dateof_Suggestions_Text"),
                TextColor = ResourceColor("Color_Grey")
            });
            DateofComplaint = new Label
            {
                Text = "01, May 2017",
                FontSize = 12,
                TextColor = ResourceColor("Color_Black")
            };
            dateStack.Children.Add(DateofComplaint);
            referenceRow.Children.Add(dateStack);
            detailsStack.Children.Add(referenceRow);

            // Status and print
            var statusOuterStack = new StackLayout();
            var statusBorder = new ContentView { Style = ResourceStyle("Border_Bottom") };
            var statusInner = new ContentView { Style = ResourceStyle("InternalViewStyle") };
            var statusRow = new StackLayout
            {
                Padding = new Thickness(20),
                Orientation = StackOrientation.Horizontal
            };

            var statusStack = new StackLayout { Padding = new Thickness(10, 0, 0, 0) };
            statusStack.Children.Add(new Label
            {
                Text = Translate("StatusTextWithColon"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = ResourceColor("Color_Grey")
            });
            Status = new Label
            {
                Text = "Unresolved",
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ResourceColor("Color_Black")
            };
            statusStack.Children.Add(Status);
            statusRow.Children.Add(statusStack);

            var printStack = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            Grid.SetRow(printStack, 0);
            Grid.SetColumn(printStack, 1);
            Print = new RoundedButton
            {
                Text = Translate("printbuttontext"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                BorderWidth = 2,
                WidthRequest = 150,
                BorderRadius = 25,
                TextColor = ResourceColor("Color_Black")
            };
            Grid.SetRow(Print, 0);
            Grid.SetColumn(Print, 0);
            printStack.Children.Add(Print);
            statusRow.Children.Add(printStack);

            statusInner.Content = statusRow;
            statusBorder.Content = statusInner;
            statusOuterStack.Children.Add(statusBorder);
            detailsStack.Children.Add(statusOuterStack);

            // Category
            var categoryRow = new StackLayout
            {
                Padding = new Thickness(20),
                Orientation = StackOrientation.Horizontal
            };
            var categoryStack = new StackLayout();
            Grid.SetRow(categoryStack, 0);
            Grid.SetColumn(categoryStack, 0);
            categoryStack.Children.Add(new Label
            {
                Text = Translate("Suggestions_CategoryText"),
                TextColor = ResourceColor("Color_Grey")
            });
            ComplaintCategory = new Label
            {
                Text = "Claim Related",
                FontSize = 18,
                TextColor = ResourceColor("Color_Black")
            };
            categoryStack.Children.Add(ComplaintCategory);
            categoryRow.Children.Add(categoryStack);
            detailsStack.Children.Add(categoryRow);

            // Details
            var descriptionStack = new StackLayout { Padding = new Thickness(20) };
            descriptionStack.Children.Add(new Label
            {
                Text = Translate("Suggestions_DetailsText"),
                TextColor = ResourceColor("Color_Grey")
            });
            ComplaintDetails = new MultiLineLabel
            {
                Text = "My claim was Rejected because the policy did not cover my son. I was told that the..",
                FontSize = 20,
                LineBreakMode = LineBreakMode.TailTruncation,
                Lines = 2,
                TextColor = ResourceColor("Color_Black")
            };
            descriptionStack.Children.Add(ComplaintDetails);
            ReadMore = new Label
            {
                Text = "Read more",
                TextColor = ResourceColor("Color_SkyBlue")
            };
            descriptionStack.Children.Add(ReadMore);
            detailsStack.Children.Add(descriptionStack);

            AttachmentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20),
                IsVisible = false
            };
            detailsStack.Children.Add(AttachmentStack);

            var detailsInner = new ContentView
            {
                Style = ResourceStyle("InternalViewStyle"),
                Padding = new Thickness(10),
                Content = detailsStack
            };
            var detailsBorder = new ContentView
            {
                Style = ResourceStyle("Border_Bottom"),
                Content = detailsInner
            };
            contentStack.Children.Add(detailsBorder);

            // Tracker list
            var trackerStack = new StackLayout();
            ListView_ComplaintsTracker = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(CreateResponseCell)
            };
            trackerStack.Children.Add(ListView_ComplaintsTracker);
            contentStack.Children.Add(trackerStack);

            rootStack.Children.Add(new ScrollView { Content = contentStack });

            // Action buttons
            var buttonStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ResourceColor("Color_LightGrey"),
                Padding = new Thickness(20)
            };

            Feedback = new Button
            {
                Text = Translate("FeedbackButtonText"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("Color_LightGrey"),
                TextColor = ResourceColor("Color_Black")
            };
            Grid.SetRow(Feedback, 0);
            Grid.SetColumn(Feedback, 0);
            buttonStack.Children.Add(Feedback);

            Escalate = new Button
            {
                Text = Translate("EscalateButtonText"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("Color_LightGrey"),
                TextColor = ResourceColor("Color_Black")
            };
            Grid.SetRow(Escalate, 0);
            Grid.SetColumn(Escalate, 1);
            buttonStack.Children.Add(Escalate);

            Close = new Button
            {
                Text = Translate("CloseButtonText"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("Color_Green"),
                TextColor = ResourceColor("Color_White")
            };
            Grid.SetRow(Close, 0);
            Grid.SetColumn(Close, 2);
            buttonStack.Children.Add(Close);

            rootStack.Children.Add(buttonStack);

            this.Content = rootStack;
        }

        /// <summary>
        /// DataTemplate calls this once per cell, so each row gets its own controls, and every
        /// binding resolves against that row's item: heading with change date, agent, comment and
        /// attachment.
        /// </summary>
        ViewCell CreateResponseCell()
        {
            //heading
            var heading = new Label { Text = Translate("ResponseonText"), VerticalOptions = LayoutOptions.Center };
            // A dynamic resource follows later changes to the resource entry, unlike
            // ResourceColor, which reads the value once.
            heading.SetDynamicResource(Label.TextColorProperty, "Color_Grey");

            var headingRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            headingRow.Children.Add(heading);

            //heading date

            var responseDate = new Label { FontSize = 12, VerticalOptions = LayoutOptions.Center };
            responseDate.SetDynamicResource(Label.TextColorProperty, "Color_Black");

            responseDate.SetBinding(Label.TextProperty, "lastStatusChangedon");

            headingRow.Children.Add(responseDate);

            //agent
            var agentCaption = new Label { Text = Translate("AgentTextYourComplaints"), VerticalOptions = LayoutOptions.Center };
            agentCaption.SetDynamicResource(Label.TextColorProperty, "Color_Grey");
            var agentRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            agentRow.Children.Add(agentCaption);

            var agentname = new Label { FontSize = 18, VerticalOptions = LayoutOptions.Center };
            agentname.SetDynamicResource(Label.TextColorProperty, "Color_Black");

            agentname.SetBinding(Label.TextProperty, "agentname");
            agentRow.Children.Add(agentname);

            //comment
            var comment = new Label { FontSize = 15 };
            comment.SetDynamicResource(Label.TextColorProperty, "Color_Black");
            comment.SetBinding(Label.TextProperty, "comments");
            var commentRow = new StackLayout();
            commentRow.Children.Add(comment);

            //attachment
            var attachment = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Visibility and the tap command are both bound on the row's item, so each item
            // decides whether its attachment row shows and what tapping it does.
            attachment.SetBinding(StackLayout.IsVisibleProperty, "attachmentVisiblity");
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickableLabel");
            // The path "." passes the whole bound item to the command as its parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            attachment.GestureRecognizers.Add(tapGestureRecognizer);

            var attachmentimage = new Image();
            attachmentimage.Source = ImageSource.FromFile("attachment.png");
            attachmentimage.VerticalOptions = LayoutOptions.Center;

            var filename = new Label { FontSize = 18, VerticalOptions = LayoutOptions.Center };
            filename.SetDynamicResource(Label.TextColorProperty, "Color_Black");
            // Only the first entry of filelist is shown, because the path indexes element 0.
            filename.SetBinding(Label.TextProperty, "filelist[0]");
             
            attachment.Children.Add(attachmentimage);

            attachment.Children.Add(filename);

             
            var stack = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 20 };
            stack.Children.Add(headingRow);
            stack.Children.Add(agentRow);

            stack.Children.Add(commentRow);

            stack.Children.Add(attachment);

            return new ViewCell { View = stack };
        }

        static string Translate(string key)
        {
            // The extension is given a null service provider, so it can use only its key.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        static Color ResourceColor(string key)
        {
            // A missing key makes the indexer throw, and an entry of another type makes the cast
            // throw.
            return (Color)App.Current.Resources[key];
        }

        static Style ResourceStyle(string key)
        {
            return (Style)App.Current.Resources[key];
        }
    }
}
