/*
 * Copies one UserPolicyDetail record into string properties that a policy-details page can bind
 * to, and makes the view model routable through ReactiveUI. All the work happens in the
 * constructor. It resolves the host screen, then assigns each property once. Three money fields
 * are formatted by appending the text " SAR". Every setter goes through RaiseAndSetIfChanged, so
 * bindings are notified as the values are assigned. The class itself never changes the values
 * afterward.
 */
using ReactiveUI;
using Splat;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.Views;
using Newtonsoft.Json;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class PolicyDetailsViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// The segment text comes from the resource string PolicyDetailsText; PolicyListViewModel
        /// returns that same string.
        /// </summary>
        public string UrlPathSegment
        {
            get { return AppResources.PolicyDetailsText; }
        }

        /// <summary>
        /// Set once in the constructor; the protected setter lets subclasses replace it.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        string _account_number;
        /// <summary>
        /// Every property below uses the same pattern: a backing field plus a setter through
        /// RaiseAndSetIfChanged. That setter stores the value and raises change notifications only
        /// when it differs from the stored one, so assigning an equal string notifies nobody.
        /// </summary>
        public string AccntNumber
        {
            get { return _account_number; }
            set { this.RaiseAndSetIfChanged(ref _account_number, value); }
        }
        string _policy_name;
        public string PolicyName
        {
            get { return _policy_name; }
            set { this.RaiseAndSetIfChanged(ref _policy_name, value); }
        }
        string _policy_number;
        public string PolicyNumber
        {
            get { return _policy_number; }
            set { this.RaiseAndSetIfChanged(ref _policy_number, value); }
        }

        string _status;
        public string Status
        {
            get { return _status; }
            set { this.RaiseAndSetIfChanged(ref _status, value); }
        }

        string _policy_issue_date;
        public string PolicyIssueDate
        {
            get { return _policy_issue_date; }
            set { this.RaiseAndSetIfChanged(ref _policy_issue_date, value); }
        }

        string _policy_start_date;
        public string PolicyStartDate
        {
            get { return _policy_start_date; }
            set { this.RaiseAndSetIfChanged(ref _policy_start_date, value); }
        }
        string _policy_years;
        public string PolicyYears
        {
            get { return _policy_years; }
            set { this.RaiseAndSetIfChanged(ref _policy_years, value); }
        }
        string _premium_amount;
        public string PremiumAmount
        {
            get { return _premium_amount; }
            set { this.RaiseAndSetIfChanged(ref _premium_amount, value); }
        }

        string _maturity_date;
        public string MaturityDate
        {
            get { return _maturity_date; }
            set { this.RaiseAndSetIfChanged(ref _maturity_date, value); }
        }

        string _last_premium_date;
        public string LastPremiumDate
        {
            get { return _last_premium_date; }
            set { this.RaiseAndSetIfChanged(ref _last_premium_date, value); }
        }
        string _total_amount_paid;
        public string TotalAmountPaid
        {
            get { return _total_amount_paid; }
            set { this.RaiseAndSetIfChanged(ref _total_amount_paid, value); }
        }
        string _payment_mode;
        public string PaymentMode
        {
            get { return _payment_mode; }
            set { this.RaiseAndSetIfChanged(ref _payment_mode, value); }
        }
        string _last_due_date;
        public string LastDueDate
        {
            get { return _last_due_date; }
            set { this.RaiseAndSetIfChanged(ref _last_due_date, value); }
        }
        string _payment_amount_due;
        public string PaymentAmountDue
        {
            get { return _payment_amount_due; }
            set { this.RaiseAndSetIfChanged(ref _payment_amount_due, value); }
        }

        string _product_code;
        public string ProductCode
        {
            get { return _product_code; }
            set { this.RaiseAndSetIfChanged(ref _product_code, value); }
        }
        string _branch_code;
        public string BranchCode
        {
            get { return _branch_code; }
            set { this.RaiseAndSetIfChanged(ref _branch_code, value); }
        }

        /// <summary>
        /// policyDetails must not be null, because the first field read dereferences it and throws
        /// NullReferenceException. When screen is null, the IScreen registered with Splat's Locator
        /// is used instead, so one must be registered before construction.
        /// </summary>
        public PolicyDetailsViewModel(UserPolicyDetail policyDetails ,IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            AccntNumber = policyDetails.accountno;
            PolicyName = policyDetails.policyname;
            PolicyNumber = policyDetails.contractno;
            Status = policyDetails.status;
            PolicyIssueDate = policyDetails.issuedate;
            PolicyStartDate = policyDetails.startdate;
            PolicyYears = policyDetails.durationterm;
			// Amount fields are rendered as their ToString text plus the suffix; for example, a
			// contributionamount that prints as 250 gives "250 SAR". The result follows whatever
			// ToString produces, with no rounding or culture setting applied here.
			PremiumAmount = (policyDetails.contributionamount.ToString())+" SAR";
            MaturityDate = policyDetails.maturitydate;
            LastPremiumDate = policyDetails.dateoflastpremium;
			TotalAmountPaid = ((policyDetails.totalamountpaid.ToString())+" SAR");
            PaymentMode = policyDetails.paymentmode;
            LastDueDate = policyDetails.lastduedate;
			// PaymentAmountDue is built from cashvalue and formatted the same way as the two
			// amounts above.
			PaymentAmountDue =((policyDetails.cashvalue.ToString())+" SAR");
            ProductCode = policyDetails.productcode;
            BranchCode = policyDetails.branchcode;

        }
    }
}
