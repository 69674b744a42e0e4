/*
 * Registration page where the user picks policyholder or new customer, enters an ID and mobile
 * number, and runs the view model's Register command. The constructor binds view model properties
 * to the controls in both directions, fills a two-item option group whose chosen label is passed
 * to the view model, and watches IsLoading on the main thread to show a busy state and lock the
 * inputs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using eServiceXamarinFrontEnd.ViewModels;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Controls;
namespace eServiceXamarinFrontEnd.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegSelectionPage : ContentPage, IViewFor<RegSelectionViewModel> {

		Button continueButton;
		iOptionGroup _sampleOptionGroup = new iOptionGroup ("");

		public RegSelectionPage ()
		{
			InitializeComponent ();

			// The Register command is bound to the button taken from the Register control, not to
			// the control itself.
			continueButton = ButtonWithBusyIndicator.GetButton (Register);

			ID.NextView = Mobile;

			this.BindCommand (ViewModel, vm => vm.Register, v => v.continueButton);

			this.Bind (ViewModel, vm=>vm.IsHolder, v => v.FormLayout.IsVisible);

			this.Bind (ViewModel, vm => vm.NationalID, v => v.ID.Text);

			this.Bind (ViewModel, vm => vm.Mobile, v => v.Mobile.Text);

			this.Bind (ViewModel, vm => vm.Error, v => v.Status.IsVisible);

			this.Bind (ViewModel, vm => vm.ErrorText, v => v.Status.Text);


			// Policyholder starts out selected.
			_sampleOptionGroup.Add( new iOption{ Id = 1, Label = AppResources.PolicyholderText, IsSelected=true} );
			_sampleOptionGroup.Add (new iOption{ Id=2, Label = AppResources.NewCustomer_Non_policyholderText, IsSelected=false} );

			optionsCtrl.BindingContext = _sampleOptionGroup; //set binding context 
			optionsCtrl.SelectionChanged += option_SelectionChanged; //event handler for the selection change

			// While IsLoading is true, Register shows as busy and both text fields are disabled;
			// ObserveOn keeps these control updates on the UI thread.
			this.WhenAnyValue(x => x.ViewModel.IsLoading)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(busy =>
					{
						Register.IsBusy = busy;
						ID.IsEnabled = !busy;
						Mobile.IsEnabled = !busy;
					});

		}

		void option_SelectionChanged (ISelectable selectedItem){

			// The label comes from localized resources, so the value stored depends on the current
			// language.
			ViewModel.SelectedState = selectedItem.Label; //set the selected value in the viewmodel
		}


		public static readonly BindableProperty ViewModelProperty =
			BindableProperty.Create (
				propertyName: "ViewModel",
				returnType: typeof(RegSelectionViewModel),
				declaringType: typeof(RegSelectionPage),
				defaultValue: default(RegSelectionViewModel));
		public RegSelectionViewModel ViewModel {
			get { return (RegSelectionViewModel)GetValue (ViewModelProperty); }
			set { SetValue (ViewModelProperty, value); }
		}

		object IViewFor.ViewModel {
			get { return ViewModel; }
			// A value of any other type makes this cast throw.
			set { ViewModel = (RegSelectionViewModel)value; }
		}
	}
}
