/*
 * Shows one insurance policy's details by tying each label on the page to a property of a
 * PolicyDetailsViewModel. The constructor builds the XAML controls, then sets up ReactiveUI
 * bindings, which take effect once ViewModel is assigned. ViewModel is stored in a
 * BindableProperty, and the non-generic IViewFor member forwards to the typed one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eServiceXamarinFrontEnd.Views;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
namespace eServiceXamarinFrontEnd.Views
{
	public partial class PolicyDetailsPage : ContentPage, IViewFor<PolicyDetailsViewModel>
	{
		public PolicyDetailsPage()
		{
			// This must run before the Bind calls, because their lambdas read the named labels
			// that the XAML creates.
			InitializeComponent();
			// Each Bind is two-way between a view model property and the Text of the label
			// with the same name; renaming either side breaks that pair.
			this.Bind(ViewModel, vm => vm.AccntNumber, v=>v.AccntNumber.Text);
			this.Bind(ViewModel, vm => vm.PolicyName, v=>v.PolicyName.Text);
			this.Bind(ViewModel, vm => vm.PolicyNumber, v=>v.PolicyNumber.Text);
			this.Bind(ViewModel, vm => vm.Status, v=>v.Status.Text);
			this.Bind(ViewModel, vm => vm.PolicyIssueDate, v=>v.PolicyIssueDate.Text);
			this.Bind(ViewModel, vm => vm.PolicyStartDate, v=>v.PolicyStartDate.Text);
			this.Bind(ViewModel, vm => vm.PolicyYears, v=>v.PolicyYears.Text);
			this.Bind(ViewModel, vm => vm.PremiumAmount, v=>v.PremiumAmount.Text);
			this.Bind(ViewModel, vm => vm.MaturityDate, v=>v.MaturityDate.Text);
			this.Bind(ViewModel, vm => vm.LastPremiumDate, v=>v.LastPremiumDate.Text);
			this.Bind(ViewModel, vm => vm.TotalAmountPaid, v=>v.TotalAmountPaid.Text);
			this.Bind(ViewModel, vm => vm.PaymentMode, v=>v.PaymentMode.Text);
			this.Bind(ViewModel, vm => vm.LastDueDate, v=>v.LastDueDate.Text);
			this.Bind(ViewModel, vm => vm.PaymentAmountDue, v=>v.PaymentAmountDue.Text);
			this.Bind(ViewModel, vm => vm.ProductCode, v=>v.ProductCode.Text);
			this.Bind(ViewModel, vm => vm.BranchCode, v=>v.BranchCode.Text);
		}

		#region IViewFor
		/// <summary>
		/// Storing the view model as a BindableProperty makes assignments go through SetValue,
		/// which raises Xamarin.Forms property-change notifications.
		/// </summary>
		public static readonly BindableProperty ViewModelProperty =
			BindableProperty.Create(nameof(ViewModel), typeof(PolicyDetailsViewModel), typeof(PolicyDetailsPage));

		public PolicyDetailsViewModel ViewModel
		{
		    // Returns null until a view model is assigned, since no default value is registered.
		    get { return (PolicyDetailsViewModel)GetValue(ViewModelProperty); }
		    set { SetValue(ViewModelProperty, value); }
		}

		object IViewFor.ViewModel
		{
		    get { return ViewModel; }
		    // A null value passes through; any other type throws InvalidCastException.
		    set { ViewModel = (PolicyDetailsViewModel)value; }
		}
		#endregion
	}
}
