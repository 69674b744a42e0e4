/*
 * Collects a policy holder's registration details, prefilled from a UserPolicyDetail, and copies
 * every edit into one shared UserRegister that is sent through App.userManager.NFRegister. A
 * WhenAnyValue over five fields feeds ValidateRegistration, which sets the per-field error flags
 * and also supplies the can-execute signal for HolderRegister. A response with an id is cached
 * under "LASTREGISTERED" before navigating to OTP verification. Any other response becomes
 * RegisterError text, and thrown exceptions show a connection message. IsLoading tracks command
 * execution.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using System.Threading.Tasks;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using System.Net.Http;
using static eServiceXamarinFrontEnd.ViewModels.RegPolicyHolderViewModel;
using eServiceXamarinFrontEnd.Model;
using System.Reactive;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using eServiceXamarinFrontEnd.Constants;
using System.Text.RegularExpressions;
using Akavache;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class RegPolicyHolderViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Request body for RegisterUserAsync. The constructor's subscriptions keep it current, so
        /// it is never rebuilt at submit time.
        /// </summary>
        UserRegister user = new UserRegister();
        UserPolicyDetail userDetails = new UserPolicyDetail();
        public ReactiveCommand<Unit, Unit> Register { get; protected set; }
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading => _isLoading.Value;
        // Reactive Properties
        private string _customerid;
        private string _firstName;
        private string _lastName;
        private string _policyno;
        private string _mobile1;
        private string _mobile2;
        /// <summary>
        /// WhenAnyValue emits the current value on subscribe, so this default reaches
        /// user.Nationality without any user input.
        /// </summary>
        private string _nationality = "Saudi Arabia";
        private string _email;
        /// <summary>
        /// Starting at "" keeps ValidationerrorCity unset until the user types.
        /// ValidateRegistration still returns false, because a blank city fails its final check.
        /// </summary>
        private string _city = "";
        /// <summary>
        /// Defaults to zero, so CallTime starts as DateTime.Today at midnight, formatted "hh:mm
        /// tt", for example "12:00 AM" under an English culture.
        /// </summary>
        private TimeSpan _timetocall;
        private string _password;
        private string _registererror;
        private bool _validationerrorCustomerID;
        private bool _validationerrorPolicyNumber;
        private bool _validationerrorMobileNumber;
        private bool _validationerrorEmail;
        private bool _validationerrorCity;


        public RegPolicyHolderViewModel(UserPolicyDetail userDetails, IScreen screen = null)
        {

            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // FirstName has no subscription below, so this chained assignment is the only place
            // user.FirstName is set.
            user.FirstName = FirstName = userDetails.clientname;
            user.CustomerId = CustomerID = userDetails.clientid;
            user.PolicyNo = PolicyNo = userDetails.contractno;
            user.MobileNo = Mobile1 = userDetails.mobilework;
            user.Email = Email = userDetails.emailId;

            // Emits once at construction with the prefilled values, then on every change to any of
            // the five fields. Validation flags therefore reflect the prefilled data immediately.
            var canexecute = this.WhenAnyValue(
                x => x.CustomerID,
                x => x.PolicyNo,
                x => x.Mobile1,
                x => x.City,
                x => x.Email,
                (custid, policyno ,mbno1, city,email) =>
                    ValidateRegistration(custid, policyno,  mbno1, city,email)
            );
            // The command parameter is passed along but not read. Execution is allowed only while
            // the latest canexecute value is true.
            HolderRegister = ReactiveCommand.CreateFromTask(async (object _) => await RegisterUserAsync(_),canexecute);

            HolderRegister.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);

          
            // Every exception from the command, whatever its type, is shown as the same connection
            // message. The subscription also keeps ReactiveUI from routing it to its default
            // exception handler.
            HolderRegister.ThrownExceptions.Subscribe(ex =>
            {
                RegisterError = Resx.AppResources.CheckInternetConnection;
            });

            // Emits each response returned by HolderRegister.
            this.WhenAnyObservable(x => x.HolderRegister)
                 .Subscribe(response =>
                 {
                     // Clears any earlier error before the new response is handled.
                     RegisterError = "";
                     if (response.id != null)
                     {
                         // Navigation waits until the cache insert completes and then runs on the
                         // main thread, so the next page can rely on the stored response.
                         BlobCache.LocalMachine.InsertObject("LASTREGISTERED", response)
                             .ObserveOn(RxApp.MainThreadScheduler)
                             .Subscribe(x =>
                             {
                                 // NavigateAndReset clears the navigation stack, so going back
                                 // cannot return to this form.
                                 HostScreen.Router.NavigateAndReset.Execute(new OTPVerificationViewModel(CustomerID, PolicyNo,response)).Subscribe();
                             });
                     }
                     else if (response.message.Contains("Email"))
                     {
                         // Example: "Email already exists" splits into "" and " already exists",
                         // so " already exists" is shown. If "Email" appears twice, only the text
                         // between the first and second occurrence is kept.
                         var spl = response.message.Split(new string[] { "Email" }, StringSplitOptions.None);
                         RegisterError = spl[1];
                     }
                     else
                     {
                         RegisterError = response.message;
                     }
                 });

            this.WhenAnyValue(x => x.CustomerID).Subscribe(n => user.CustomerId = n);
            this.WhenAnyValue(x => x.PolicyNo).Subscribe(p => user.PolicyNo = p);
            this.WhenAnyValue(x => x.Mobile1).Subscribe(n => user.MobileNo = n);

            // Username follows the mobile number while Email is null or one of the two no-reply
            // addresses. The Email subscription below handles the opposite case, so at most one of
            // the two writes Username for a given state.
            this.WhenAnyValue(x => x.Mobile1).Subscribe(n =>
            {
                if (Email==null || Email == "noreply@insurer.example" || Email == "noreply@insurerr.example")
                {
                   user.Username = n;
                }
            });

            this.WhenAnyValue(x => x.Mobile2).Subscribe(p => user.OMobileNo = p);

            // Nulls are filtered out here, so a null Email never overwrites Username from this
            // path.
            this.WhenAnyValue(x => x.Email).Where(e => e != null).Subscribe(n =>
            {
                if (Email != null && Email != "noreply@insurer.example" && Email != "noreply@insurerr.example")
                {
                   user.Username = n;
                }
            });
            this.WhenAnyValue(x => x.Nationality).Subscribe(p => user.Nationality = p);

            this.WhenAnyValue(x => x.Email).Subscribe(n => user.Email = n);
            this.WhenAnyValue(x => x.City).Subscribe(p => user.City = p);

            this.WhenAnyValue(x => x.TimeToCall).Subscribe(n => user.CallTime = DateTime.Today.Add(n).ToString("hh:mm tt"));
          
            this.WhenAnyValue(x => x.Password).Subscribe(n => user.Password = n);
            // ConfirmPassword is fed from the same Password value, so the two always match in the
            // request.
            this.WhenAnyValue(x => x.Password).Subscribe(n => user.ConfirmPassword = n);



        }

        public string UrlPathSegment => Resx.AppResources.RegisterTitle;
        public IScreen HostScreen { get; protected set; }
        public ReactiveCommand<object,NFUserRegistrationResponse> HolderRegister { get; protected set; }

        public string CustomerID
        {
            get { return _customerid; }
            set { this.RaiseAndSetIfChanged(ref _customerid,value); }
        }
        public string FirstName
        {
            get { return _firstName; }
            set { this.RaiseAndSetIfChanged(ref _firstName, value); }
        }

        public string LastName
        {
            get { return _lastName; }
            set { this.RaiseAndSetIfChanged(ref _lastName, value); }
        }
        public string PolicyNo
        {
            get { return _policyno; }
            set { this.RaiseAndSetIfChanged(ref _policyno, value); }
        }
        public string Mobile1
        {
            get { return _mobile1; }
            set { this.RaiseAndSetIfChanged(ref _mobile1, value); }
        }

        public string Mobile2
        {
            get { return _mobile2; }
            set { this.RaiseAndSetIfChanged(ref _mobile2, value); }
        }
        public string Nationality
        {
            get { return _nationality; }
            set { this.RaiseAndSetIfChanged(ref _nationality, value); }
        }

        public string Email
        {
            get { return _email; }
            set { this.RaiseAndSetIfChanged(ref _email, value); }
        }
        public string City
        {
            get { return _city; }
            set { this.RaiseAndSetIfChanged(ref _city, value); }
        }
        public TimeSpan TimeToCall
        {
            get { return _timetocall; }
            set { this.RaiseAndSetIfChanged(ref _timetocall, value); }
        }
        public string Password
        {
            get { return _password; }
            set { this.RaiseAndSetIfChanged(ref _password, value); }
        }

        public string RegisterError
        {
            get { return _registererror; }
            set { this.RaiseAndSetIfChanged(ref _registererror, value); }
        }

        public bool ValidationerrorCustomerID
        {
            get { return _validationerrorCustomerID; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorCustomerID, value); }
        }
        public bool ValidationerrorPolicyNumber
        {
            get { return _validationerrorPolicyNumber; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorPolicyNumber, value); }
        }
        public bool ValidationerrorMobileNumber
        {
            get { return _validationerrorMobileNumber; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorMobileNumber, value); }
        }
        public bool ValidationerrorEmail
        {
            get { return _validationerrorEmail; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorEmail, value); }
        }
        public bool ValidationerrorCity
        {
            get { return _validationerrorCity; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorCity, value); }
        }


        /// <summary>
        /// Has side effects: it sets the Validationerror flags that the view binds to. A null input
        /// clears or keeps its flag so untouched fields show no error. The boolean result is
        /// stricter and rejects blank customer id, policy number and city.
        /// </summary>
        private bool ValidateRegistration(string custid, string policyno, string mbno1, string city, string email)
        {
            // A null id leaves the flag as it was. Only an empty or whitespace id is flagged.
            if (custid != null)
            {
                ValidationerrorCustomerID = string.IsNullOrWhiteSpace(custid);
            }

            if (mbno1 == null)
            {
                ValidationerrorMobileNumber = false;
            }
            else
            {
                 // Flagged when the number has 10 or fewer characters, contains '+', or starts
                 // with '0'. For example, "966501234567" passes, while "0501234567" and
                 // "+966501234567" are flagged.
                 ValidationerrorMobileNumber = (mbno1.Length <= 10 || Mobile1.Contains("+") || mbno1.StartsWith("0"));
            }
            if (policyno == null)
            {
                ValidationerrorPolicyNumber = false;
            }
            else
            {
                // Digits only. An empty string matches and is not flagged, but the return
                // statement still rejects it. A match running past 250 ms throws
                // RegexMatchTimeoutException.
                ValidationerrorPolicyNumber = ! Regex.IsMatch(policyno, "^[0-9]*$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            if (email == null)
            {
                ValidationerrorEmail = false;
            }
            else
            {
                 ValidationerrorEmail = !Regex.IsMatch(email, PatternStrings.emailregexpattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

           }
            // "" is skipped, which keeps the initial value quiet. A whitespace-only city such as "
            // " is flagged.
            if (city != "")
            {
                ValidationerrorCity = string.IsNullOrWhiteSpace(city);
            }
            // A null email or mobile number leaves its flag false, so either can be missing and
            // registration is still allowed.
            return !(string.IsNullOrWhiteSpace(custid) || string.IsNullOrWhiteSpace(policyno) || ValidationerrorPolicyNumber
                  || string.IsNullOrWhiteSpace(city)   || ValidationerrorEmail || ValidationerrorMobileNumber);
        }

        /// <summary>
        /// Ignores its parameter and sends the shared user object as it stands when the command
        /// runs.
        /// </summary>
        private async Task<NFUserRegistrationResponse> RegisterUserAsync(object parameter)
        {

            return await App.userManager.NFRegister(user);
        }
    }
}
