/*
 * Code-behind for a complaint or suggestion form that connects its pickers, text fields and
 * buttons to a NewComplaintRequestViewModel through ReactiveUI, with all wiring done once in the
 * constructor. Two-way bindings send selections and typed text back to the view model. Observers
 * on IsLoading, SavingError, IsOther, IsPolicyHolder and the category lists change the controls'
 * visibility, enabled state, wording and selection. The wiring follows InitializeComponent because
 * it uses the named controls that call creates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewComplaintRequestPage : ContentPage, IViewFor<NewComplaintRequestViewModel>
	{
		/// <summary>
		/// Bindable backing store for ViewModel, so the page's view model can also be set through
		/// Xamarin bindings. It defaults to two-way mode.
		/// </summary>
		public static readonly BindableProperty ViewModelProperty =
			BindableProperty.Create(nameof(ViewModel), typeof(NewComplaintRequestViewModel), 
				typeof(NewComplaintRequestPage), null,
				BindingMode.TwoWay);

		public NewComplaintRequestViewModel ViewModel
		{
			get { return (NewComplaintRequestViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// Untyped view model used by ReactiveUI; the setter's cast throws InvalidCastException for
		/// any object that is not a NewComplaintRequestViewModel.
		/// </summary>
		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (NewComplaintRequestViewModel)value; }
		}

		/// <summary>
		/// Button taken from inside the Submit busy-indicator control, so the Submit command can be
		/// bound to a plain Button.
		/// </summary>
		private Button submitButton;

		public NewComplaintRequestPage()
		{
			InitializeComponent();
			var culture = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
			submitButton = ButtonWithBusyIndicator.GetButton(Submit);

			this.OneWayBind(ViewModel, vm => vm.ComplaintCategories, v => v.CategoryPicker.ItemsSource);
			this.OneWayBind(ViewModel, vm => vm.ComplaintSubCategories, v => v.SubCategoryPicker.ItemsSource);
			this.OneWayBind(ViewModel, vm => vm.Policies, v => v.PolicyNumber.ItemsSource);
			this.Bind(ViewModel, vm => vm.SelectedCategory, v => v.CategoryPicker.SelectedItem);
			this.Bind(ViewModel, vm => vm.SelectedSubCategory, v => v.SubCategoryPicker.SelectedItem);
			this.Bind(ViewModel, vm => vm.PolicyNo, v => v.PolicyNumber.SelectedItem);
			this.Bind(ViewModel, vm => vm.ComplaintDetails, v => v.Details.Text);
			this.Bind(ViewModel, vm => vm.ComplaintRegarding, v => v.SuggestionRegarding.Text);

			// Android binds Upload to UploadAndroid; every other platform gets UploadIos.
			if (Device.OS == TargetPlatform.Android)
				this.BindCommand(ViewModel, vm => vm.UploadAndroid, v => v.Upload);
			else
				this.BindCommand(ViewModel, vm => vm.UploadIos, v => v.Upload);
			this.BindCommand(ViewModel, vm => vm.Submit, v => v.submitButton);

			// for submitting
			this.WhenAnyValue(x => x.ViewModel.IsLoading)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(busy =>
				{
					// While loading, the Submit control shows busy and four inputs are disabled;
					// SubCategoryPicker and SuggestionRegarding stay as they are.
					Submit.IsBusy = busy;
					CategoryPicker.IsEnabled = !busy;
					PolicyNumber.IsEnabled = !busy;
					Details.IsEnabled = !busy;
					Upload.IsEnabled = !busy;
				});

			// for submitting
			this.WhenAnyValue(x => x.ViewModel.SavingError)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(message =>
				{
					// Null, empty or whitespace messages raise no alert.
					if (!string.IsNullOrWhiteSpace(message))
					{
						DisplayAlert(AppResources.Error, message, AppResources.Ok);
					}
				});

			this.WhenAnyValue(x => x.ViewModel.ComplaintSubCategories)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(subcategories =>
				{
				});

			// make regarding field visible if other selected in subcategories.
			this.WhenAnyValue(x => x.ViewModel.IsOther)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(selected =>
				{
					// Other shows the free-text regarding field in place of the sub-category
					// picker.
					if (selected)
					{
						SubCategoryPicker.IsVisible = false;
						SuggestionRegarding.IsVisible = true;
					}
					else
					{
						SubCategoryPicker.IsVisible = true;
						SuggestionRegarding.IsVisible = false;
					}
				});

			this.WhenAnyValue(x => x.ViewModel.IsPolicyHolder)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(isHolder =>
				{
					// For non-policyholders, the policy and sub-category fields are hidden and the
					// category picker is locked. In the titles and labels, each occurrence of the
					// localized Complaint word becomes the Suggestion word.
					if (!isHolder)
					{
						SubCategoryPicker.IsVisible = false;
						PolicyNumber.IsVisible = false;
						RegardingLayout.IsVisible = false;
						CategoryPicker.Title = CategoryPicker.Title.Replace(AppResources.Complaint, AppResources.Suggestion);
						CategoryPicker.IsEnabled = false;
						ComplaintNumberText.Text = ComplaintNumberText.Text.Replace(AppResources.Complaint, AppResources.Suggestion);
						TopCompText.Text = TopCompText.Text.Replace(AppResources.Complaint, AppResources.Suggestion);
					}
					else
					{
						// This observer and the IsOther one both set SubCategoryPicker.IsVisible,
						// so whichever fires last decides it.
						PolicyNumber.IsVisible = true;
						SubCategoryPicker.IsVisible = true;
						SuggestionRegarding.IsVisible = false;
					}
				});


			// The match is on the lowercased English culture name, so "Arabic (Egypt)" becomes
			// "arabic (egypt)" and matches. Headings are then aligned to the end with the left
			// asterisk shown; other cultures align to the start and show the right asterisk.
			if (DependencyService.Get<ILocalize>().GetLocalCultureInfo().EnglishName.ToLower().Contains("arabic"))
			{
				TopCompText.HorizontalOptions = LayoutOptions.End;
				TopCompText_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
				TopCompText_Asterisk_left.IsVisible = true;
				TopCompText_Asterisk_right.IsVisible = false;

				ComplaintNumberText.HorizontalOptions = LayoutOptions.End;
				ComplaintNumberText_Asterisk_left.HorizontalOptions = LayoutOptions.EndAndExpand;
				ComplaintNumberText_Asterisk_left.IsVisible = true;
				ComplaintNumberText_Asterisk_right.IsVisible = false;
			}
			else
			{
				TopCompText.HorizontalOptions = LayoutOptions.Start;
				TopCompText_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
				TopCompText_Asterisk_left.IsVisible = false;
				TopCompText_Asterisk_right.IsVisible = true;

				ComplaintNumberText.HorizontalOptions = LayoutOptions.Start;
				ComplaintNumberText_Asterisk_right.HorizontalOptions = LayoutOptions.Start;
				ComplaintNumberText_Asterisk_left.IsVisible = false;
				ComplaintNumberText_Asterisk_right.IsVisible = true;

			}

			// preselect the first category for non-policyholders
			this.WhenAnyValue(x => x.ViewModel.ComplaintCategories)
				.Subscribe(categories =>
				{
					// Setting index 0 also updates SelectedCategory through the two-way binding.
					// This observer has no ObserveOn, so it runs on whichever thread raises the
					// change.
					if (!ViewModel.IsPolicyHolder)
					{
						CategoryPicker.SelectedIndex = 0;
					}
				});

			// for updating subcategory view model property
			this.WhenAnyValue(x => x.ViewModel.ComplaintSubCategories)
				.Subscribe(categories =>
				{
					// The list is assigned directly besides the one-way binding. Selecting the
					// first entry pushes it into SelectedSubCategory.
					SubCategoryPicker.ItemsSource = categories;
					SubCategoryPicker.SelectedIndex = 0;
				});

			// Both pickers show each item's categoryName property. The path is resolved at
			// runtime, so it must match the item's property name exactly.
			CategoryPicker.ItemDisplayBinding = new Binding("categoryName");
			SubCategoryPicker.ItemDisplayBinding = new Binding("categoryName");
		}
	}
}
