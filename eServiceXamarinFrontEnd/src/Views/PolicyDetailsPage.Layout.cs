/*
 * Builds the policy details screen in code rather than XAML. It first registers a date converter
 * and three label styles in the page resources, then lays out header and value label pairs in a
 * two-column grid wrapped in a scroll view. The helper methods read styles from Resources by key,
 * so the styles must be added before any label is created. Only PolicyName gets a binding here;
 * the other value labels are kept in fields with no binding set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.ViewModels;
using System.Reactive;
using SlideOverKit;
using Plugin.Media;


using System.Reactive.Disposables;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using ReactiveUI;
using eServiceXamarinFrontEnd.Converter;
using eServiceXamarinFrontEnd.Resx;
namespace eServiceXamarinFrontEnd.Views
{
	public partial class PolicyDetailsPage : ContentPage, IViewFor<PolicyDetailsViewModel>
	{
		private Label AccntNumber;
		private Label PolicyName;
		private Label PolicyNumber;
		private Label Status;
		private Label PolicyIssueDate;
		private Label PolicyStartDate;
		private Label PolicyYears;
		private Label PremiumAmount;
		private Label MaturityDate;
		private Label LastPremiumDate;
		private Label TotalAmountPaid;
		private Label PaymentMode;
		private Label LastDueDate;
		private Label PaymentAmountDue;
		private Label ProductCode;
		private Label BranchCode;

		/// <summary>
		/// Resources is replaced with a new dictionary before anything else, so every style lookup
		/// below depends on the Add calls that follow.
		/// </summary>
		private void InitializeComponent()
		{
			Resources = new ResourceDictionary();
			Resources.Add("DateTimeToDateStringConverter", new DateTimeToDateStringConverter());

			var policyNormalLabel = new Style(typeof(Label));
			policyNormalLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 17d });
			Resources.Add("policyNormalLabel", policyNormalLabel);

			var policyNumberLabel = new Style(typeof(Label));
			policyNumberLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 23d });
			policyNumberLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#4495e5") });
			policyNumberLabel.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			Resources.Add("policyNumberLabel", policyNumberLabel);

			var policySideHeaderLabel = new Style(typeof(Label));
			policySideHeaderLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
			policySideHeaderLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#a8a8a8") });
			policySideHeaderLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, -2) });
			Resources.Add("policySideHeaderLabel", policySideHeaderLabel);

			BackgroundColor = Color.White;
			NavigationPage.SetBackButtonTitle(this, "");

			var grid = new Grid { Margin = new Thickness(15, 10) };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int row = 0; row < 9; row++)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			// Account number
			var accountHeader = CreateHeaderLabel("AccountNumberText");
			accountHeader.VerticalOptions = LayoutOptions.Center;
			AccntNumber = CreateValueLabel("policyNormalLabel");
			AccntNumber.VerticalOptions = LayoutOptions.Center;
			var accountLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			accountLayout.Children.Add(accountHeader);
			accountLayout.Children.Add(AccntNumber);
			AddToGrid(grid, accountLayout, 0, 0, 2);

			// Policy category and number
			PolicyName = CreateValueLabel("policyNormalLabel");
			PolicyName.VerticalOptions = LayoutOptions.Center;
			PolicyName.SetBinding(Label.TextProperty, "policy_name");
			var categoryLayout = CreateFieldLayout("PolicyCategory", PolicyName);
			categoryLayout.Margin = new Thickness(0, 8);
			AddToGrid(grid, categoryLayout, 1, 0);

			PolicyNumber = CreateValueLabel("policyNumberLabel");
			var numberLayout = CreateFieldLayout("PolicyNumberText", PolicyNumber);
			numberLayout.Margin = new Thickness(0, 8);
			numberLayout.HorizontalOptions = LayoutOptions.End;
			AddToGrid(grid, numberLayout, 1, 1);

			// Status
			var statusHeader = CreateHeaderLabel("StatusText");
			statusHeader.VerticalTextAlignment = TextAlignment.Center;
			statusHeader.VerticalOptions = LayoutOptions.Center;
			Status = CreateValueLabel("policyNormalLabel");
			Status.VerticalTextAlignment = TextAlignment.Center;
			Status.VerticalOptions = LayoutOptions.Center;
			var statusLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 5)
			};
			statusLayout.Children.Add(statusHeader);
			statusLayout.Children.Add(Status);
			AddToGrid(grid, statusLayout, 2, 0, 2);

			// Dates, term and premium
			var datesGrid = new Grid();
			datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			datesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			datesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			PolicyIssueDate = CreateValueLabel("policyNormalLabel");
			var issueDateLayout = CreateFieldLayout("PolicyIssueDateText", PolicyIssueDate);
			issueDateLayout.Margin = new Thickness(0, 5);
			AddToGrid(datesGrid, issueDateLayout, 0, 0);

			PolicyStartDate = CreateValueLabel("policyNormalLabel");
			var startDateLayout = CreateFieldLayout("PolicyStartDateText", PolicyStartDate);
			startDateLayout.Margin = new Thickness(0, 5);
			AddToGrid(datesGrid, startDateLayout, 0, 1);

			PolicyYears = CreateValueLabel("policyNormalLabel");
			var yearsLayout = CreateFieldLayout("PolicyTerminYearsText", PolicyYears);
			yearsLayout.Margin = new Thickness(0, 5);
			AddToGrid(datesGrid, yearsLayout, 1, 0);

			PremiumAmount = CreateValueLabel("policyNormalLabel");
			var premiumLayout = CreateFieldLayout("PreimumAmountText", PremiumAmount);
			premiumLayout.Margin = new Thickness(0, 5);
			AddToGrid(datesGrid, premiumLayout, 1, 1);

			var datesFrame = new Frame
			{
				BackgroundColor = Color.FromHex("#d8e5e5"),
				HasShadow = false,
				Content = datesGrid
			};
			AddToGrid(grid, datesFrame, 3, 0, 2);

			// Maturity and last premium date
			MaturityDate = CreateValueLabel("policyNormalLabel");
			var maturityLayout = CreateFieldLayout("MaturityDateText", MaturityDate);
			maturityLayout.Margin = new Thickness(0, 5);
			AddToGrid(grid, maturityLayout, 4, 0);

			LastPremiumDate = CreateValueLabel("policyNormalLabel");
			var lastPremiumLayout = CreateFieldLayout("LastPremiumDateText", LastPremiumDate);
			lastPremiumLayout.HorizontalOptions = LayoutOptions.Center;
			AddToGrid(grid, CreateBorderedFrame(Color.Gray, LayoutOptions.End, lastPremiumLayout), 4, 1);

			// Total paid and payment mode
			TotalAmountPaid = CreateValueLabel("policyNormalLabel");
			var totalPaidLayout = CreateFieldLayout("TotalAmountPaidText", TotalAmountPaid);
			totalPaidLayout.Margin = new Thickness(0, 5);
			AddToGrid(grid, totalPaidLayout, 5, 0);

			PaymentMode = CreateValueLabel("policyNormalLabel");
			var paymentModeLayout = CreateFieldLayout("PaymentModeText", PaymentMode);
			paymentModeLayout.Margin = new Thickness(0, 5);
			paymentModeLayout.HorizontalOptions = LayoutOptions.End;
			AddToGrid(grid, paymentModeLayout, 5, 1);

			// Last due date and amount due
			LastDueDate = CreateValueLabel("policyNormalLabel");
			var lastDueLayout = CreateFieldLayout("LastDueDateText", LastDueDate);
			lastDueLayout.HorizontalOptions = LayoutOptions.Center;
			AddToGrid(grid, CreateBorderedFrame(Color.Red, LayoutOptions.Start, lastDueLayout), 6, 0);

			PaymentAmountDue = CreateValueLabel("policyNormalLabel");
			var amountDueLayout = CreateFieldLayout("PaymentAmountDueText", PaymentAmountDue);
			amountDueLayout.HorizontalOptions = LayoutOptions.Center;
			AddToGrid(grid, CreateBorderedFrame(Color.Red, LayoutOptions.End, amountDueLayout), 6, 1);

			// Product and branch codes
			ProductCode = CreateValueLabel("policyNormalLabel");
			var productLayout = CreateFieldLayout("ProductCodeText", ProductCode);
			productLayout.Margin = new Thickness(0, 5);
			AddToGrid(grid, productLayout, 7, 0);

			BranchCode = CreateValueLabel("policyNormalLabel");
			var branchLayout = CreateFieldLayout("BranchCodeText", BranchCode);
			branchLayout.Margin = new Thickness(0, 5);
			branchLayout.HorizontalOptions = LayoutOptions.End;
			AddToGrid(grid, branchLayout, 7, 1);

			Content = new ScrollView { Content = grid };
		}

		private static string Translate(string key)
		{
			// Runs the XAML translate markup extension from code, passing no service provider, to
			// turn a resource key into display text.
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private Label CreateHeaderLabel(string key)
		{
			return new Label
			{
				Text = Translate(key),
				Style = (Style)Resources["policySideHeaderLabel"]
			};
		}

		private Label CreateValueLabel(string styleKey)
		{
			return new Label { Style = (Style)Resources[styleKey] };
		}

		private StackLayout CreateFieldLayout(string headerKey, Label valueLabel)
		{
			var layout = new StackLayout();
			layout.Children.Add(CreateHeaderLabel(headerKey));
			layout.Children.Add(valueLabel);
			return layout;
		}

		private static Frame CreateBorderedFrame(Color borderColor, LayoutOptions horizontalOptions, View content)
		{
			var inner = new Frame
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(7, 4),
				HasShadow = false,
				CornerRadius = 8,
				Content = content
			};
			// The outer frame's 1-unit padding lets its colored background show around the white
			// inner frame as a thin rounded border.
			return new Frame
			{
				HasShadow = false,
				Margin = new Thickness(0, 5),
				CornerRadius = 8,
				BackgroundColor = borderColor,
				Padding = new Thickness(1),
				HorizontalOptions = horizontalOptions,
				Content = inner
			};
		}

		private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			// A span of 1 is already the grid default, so it is only set for wider spans.
			if (columnSpan > 1)
			{
				Grid.SetColumnSpan(view, columnSpan);
			}
			grid.Children.Add(view);
		}
	}
}
