using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Models;
using eServiceXamarinFrontEnd.Resx;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.XamForms;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static eServiceXamarinFrontEnd.Constants.ComplaintStatusType;

namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuggestionsDetailsPage : ContentPage, IViewFor<ViewModels.SuggestionsDetailsViewModel>
    {
        public SuggestionsDetailsPage()
        {
            InitializeComponent();
			// Header font sizes depend on the locale: th-TH uses sizes 2 points smaller than
			// en-US. Any other locale keeps the sizes set in InitializeComponent, such as 20 for
			// the reference number.
			switch (Settings.Locale)
			{
				case "en-US":
					ComplaintRefNumber.SetValue(Label.FontSizeProperty, 17);
					DateofComplaint.SetValue(Label.FontSizeProperty, 11);
					Status.SetValue(Label.FontSizeProperty, 15);
					Print.SetValue(Button.FontSizeProperty, 17);
					ComplaintCategory.SetValue(Label.FontSizeProperty, 17);
					break;
				case "th-TH":
					ComplaintRefNumber.SetValue(Label.FontSizeProperty, 15);
					DateofComplaint.SetValue(Label.FontSizeProperty, 9);
					Status.SetValue(Label.FontSizeProperty, 13);
					Print.SetValue(Button.FontSizeProperty, 15);
					ComplaintCategory.SetValue(Label.FontSizeProperty, 15);
					break;
			}

			this.BackgroundColor = Color.White; 
            NavigationPage.SetBackButtonTitle (this, "");         

            InitTextStrings ();
            InitButtons ();
            bindUI();   
            this.Bind(              ViewModel,
                viewModel => viewModel.ComplaintRefNumber,
                view => view.ComplaintRefNumber.Text
            );

            this.Bind(              ViewModel,
                viewModel => viewModel.DateofComplaint,
                view => view.DateofComplaint.Text
            );

            this.Bind(              ViewModel,
                viewModel => viewModel.Status,
                view => view.Status.Text
            );

            this.Bind(              ViewModel,
                viewModel => viewModel.StatusColor,
                view => view.Status.TextColor
            );

            this.Bind(              ViewModel,
                viewModel => viewModel.ComplaintCategory,
                view => view.ComplaintCategory.Text
            );

            this.Bind(              ViewModel,
                viewModel => viewModel.ComplaintDetails,
                view => view.ComplaintDetails.Text
            );
        }

        void InitTextStrings()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The template replaces the plain ViewCell template set in InitializeComponent. It
                // is assigned on a later main-thread pass, so the list can render with the earlier
                // template until then.
                this.ListView_ComplaintsTracker.ItemTemplate = new DataTemplate(() =>
                {
                    var r = new Grid();

                    // The label is added to the grid after the template delegate has already
                    // returned the grid. Each row gets its content only once this queued call
                    // runs.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var label = new MultiLineLabel()
                        {
                            FontSize = 13,
                            TextColor = (Color)App.Current.Resources["Color_Black"],
                            LineBreakMode = LineBreakMode.TailTruncation,
                            Lines = 4
                        };
                        label.SetBinding(Label.TextProperty, "Description");
                        r.Children.Add(label);
                    });

                    return r;

                });
            });

            this.ReadMore.Text = Suggestions_ReadMore;
            this.Feedback.Text = FeedbackButtonText;
            this.Escalate.Text = EscalateButtonText;
            this.Close.Text = CloseButtonText;
        }

        void bindAttachment()
        {
            this.BindCommand(              ViewModel,
                viewModel => viewModel.ShowAttachments,
                view => view.AttachmentStack
            );
        }

        /// <summary>
        /// This builds the whole page in code and assigns the named controls. It must run before
        /// the locale switch and the bindings, which all dereference those fields.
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
                ItemTemplate = new DataTemplate(typeof(ViewCell))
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
        /// ProvideValue is called with a null service provider, so TranslateExtension must not need
        /// one.
        /// </summary>
        static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// The cast throws if the key is missing from the application resources or holds a
        /// non-Color value.
        /// </summary>
        static Color ResourceColor(string key)
        {
            return (Color)App.Current.Resources[key];
        }

        static Style ResourceStyle(string key)
        {
            return (Style)App.Current.Resources[key];
        }
    }
}
