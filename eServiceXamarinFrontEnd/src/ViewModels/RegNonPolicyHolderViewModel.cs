/*
 * Drives a registration form for a user without a policy. Editable properties are watched with
 * WhenAnyValue, and their values are copied into one shared UserRegister. A single combiner
 * validates the fields, sets the error flags and decides when NonHolderRegister may run. The
 * command sends that UserRegister through App.userManager. A response with an id is cached under
 * "LASTREGISTERED" and then opens OTP verification; any other response sets RegisterError from its
 * message. Country lists and city suggestions come from the Akavache LocalMachine cache, which
 * refetches after thirty minutes, and each new list replaces the bound collection on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Constants;
using System.Reactive.Linq;
using Splat;
using System.Text.RegularExpressions;
using Akavache;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class RegNonPolicyHolderViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {

    	/// <summary>
    	/// The one object NonHolderRegister sends; the constructor's subscriptions write into it,
    	/// so a value reaches the server only if one of them copies it here before the command
    	/// runs.
    	/// </summary>
    	UserRegister user = new UserRegister();
 
        // FOR LOADING INDICATOR
        readonly ObservableAsPropertyHelper<bool> _isLoading;

        public IScreen HostScreen { get; protected set; }

        // The Url Path for Routing
        public string UrlPathSegment
        {
            // The routing segment is the localized register title, so it follows the app's current
            // language.
            get { return AppResources.RegisterTitle; }
        }


        /// <summary>
        /// The city lookup runs only while this value appears in PatternStrings.Countries, because
        /// its index there selects the country code.
        /// </summary>
        string _nationality = "Saudi Arabia";
        public string Nationality
        {
            get { return _nationality; }
            set { this.RaiseAndSetIfChanged(ref _nationality, value); }
        }

        string _omobileno;
        public string OMobileNo
        {
            get { return _omobileno; }
            set { this.RaiseAndSetIfChanged(ref _omobileno, value); }
        }

        /// <summary>
        /// City starts as "" rather than null, so the first emission has length 0 and fails the
        /// lookup filter, and the combiner leaves ValidationerrorCity unchanged.
        /// </summary>
        string _city = "";
        public string City
        {
            get { return _city; }
            set { this.RaiseAndSetIfChanged(ref _city, value); }
        }
        /// <summary>
        /// Defaults to zero, so CallTime starts as midnight, formatted as 12:00 with the culture's
        /// AM designator.
        /// </summary>
        TimeSpan _timetocall; 
        public TimeSpan TimeTOCall
        {
            get { return _timetocall; }
            set { this.RaiseAndSetIfChanged(ref _timetocall, value); }
        }


        string _mobileno;
        public string MobileNo
        {
            get { return _mobileno; }
            set { this.RaiseAndSetIfChanged(ref _mobileno, value); }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            set { this.RaiseAndSetIfChanged(ref _password, value); }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set { this.RaiseAndSetIfChanged(ref _email, value); }
        }

        string _registererror;
        public string RegisterError
        {
            get { return _registererror; }
            set { this.RaiseAndSetIfChanged(ref _registererror, value); }
        }

        string _firstName;
        public string FirstName
        {
            get { return _firstName; }
            set { this.RaiseAndSetIfChanged(ref _firstName, value); }
        }

        string _lastName;
        public string LastName
        {
            get { return _lastName; }
            set { this.RaiseAndSetIfChanged(ref _lastName, value); }
        }

        bool _validationerrorFirstName;
        public bool ValidationerrorFirstName
        {
            get { return _validationerrorFirstName; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorFirstName, value); }
        }

        bool _validationerrorLastName;
        public bool ValidationerrorLastName
        {
            get { return _validationerrorLastName; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorLastName, value); }
        }

        bool _validationerrorMobileNumber;
        public bool ValidationerrorMobileNumber
        {
            get { return _validationerrorMobileNumber; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorMobileNumber, value); }
        }

        bool _validationerrorEmail;
        public bool ValidationerrorEmail
        {
            get { return _validationerrorEmail; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorEmail, value); }
        }

        bool _validationerrorCity;

        public bool ValidationerrorCity
        {
            get { return _validationerrorCity; }
            set { this.RaiseAndSetIfChanged(ref _validationerrorCity, value); }
        }

        bool _showAllValidationErrors;
        public bool ShowAllValidationErrors
        {
            get { return _showAllValidationErrors; }
            set { this.RaiseAndSetIfChanged(ref _showAllValidationErrors, value); }
        }

        ObservableCollection<Countries> countryCollection = new ObservableCollection<Countries>();
        public ObservableCollection<Countries> CountryCollection
        {
            get
            {
                return countryCollection;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref countryCollection, value);
            }
        }


        ObservableCollection<Cities> cityCollection = new ObservableCollection<Cities>();
        public ObservableCollection<Cities> CityCollection
        {
            get
            {
                return cityCollection;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref cityCollection, value);
            }
        }



        /// <summary>
        /// Backed by the command's IsExecuting stream, so it is true only while a registration
        /// request is running.
        /// </summary>
        public bool IsLoading => _isLoading.Value;

        #region Commands
        /// <summary>
        /// The command parameter is ignored; the request body is always the shared user object.
        /// </summary>
        public ReactiveCommand<object, NFUserRegistrationResponse> NonHolderRegister { get; protected set; }

        #endregion

        public RegNonPolicyHolderViewModel(IScreen screen = null)
        {

            // With no screen passed in, the IScreen registered in Splat's locator hosts
            // navigation.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            

            #region Command Enable Observables

            // The combiner runs once for the initial values and again on every change to any of
            // the six properties. Besides returning the enable state, it updates the shared user:
            // nationality goes into NationalID, e-mail into both Username and Email. Password only
            // re-triggers the check.
            IObservable<bool> canRegister =
                  this.WhenAnyValue(
                          x => x.Nationality,
                          x => x.MobileNo,
                          x => x.Email,
                          x => x.Password,
                          x => x.City,
                          x => x.FirstName,
                          (nationality, mbno, email, pwd, city,fname) =>
                          {
                              user.NationalID = nationality;
                              user.Username = user.Email = email;
                              user.MobileNo = mbno;
                              user.City = city;

                              // A null first name, as before any input, leaves the flag as it was
                              // instead of marking it.
                              if (fname != null)
                                  ValidationerrorFirstName = string.IsNullOrWhiteSpace(fname);

                              if (mbno != null)
                              {
                                  // "0501234567" is flagged (10 characters, leading 0),
                                  // "+966501234567" is flagged for the plus sign, and
                                  // "966501234567" passes with 12 characters.
                                  ValidationerrorMobileNumber = mbno.Length <= 10 || mbno.Contains("+") || mbno.StartsWith("0");
                              }
                              else
                              {
                                  ValidationerrorMobileNumber = false;
                              }

                              if (email != null)
                              {
                                  // The e-mail pattern match is case-insensitive and bounded by a
                                  // 250 ms regex timeout.
                                  ValidationerrorEmail = !Regex.IsMatch(email, PatternStrings.emailregexpattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                              }
                              else
                              {
                                  ValidationerrorEmail = false;
                              }

                              // "" leaves the flag untouched, while null or whitespace sets it to
                              // true.
                              if (city != "")
                              {
                                  ValidationerrorCity = string.IsNullOrWhiteSpace(city);
                              }

                              // Enabled only when nationality, mobile, e-mail, city and first name
                              // are all filled in, the e-mail matches and the mobile raises no
                              // error flag.
                              return !string.IsNullOrWhiteSpace(nationality) &&
                              !string.IsNullOrWhiteSpace(mbno) &&
                              !string.IsNullOrWhiteSpace(email) &&
                              !ValidationerrorEmail &&
                              !string.IsNullOrWhiteSpace(city) &&
                              !string.IsNullOrWhiteSpace(fname) &&
                              !ValidationerrorMobileNumber;



                          }
                      );

            #endregion


            #region Commands
            // ReactiveCommand only executes while canRegister's latest value is true.
            NonHolderRegister = ReactiveCommand.CreateFromTask<object, NFUserRegistrationResponse>(async _ =>
            {
                return await App.userManager.NFRegisterNonCustomer(user);
            }, canRegister); 


            #endregion

            #region Is Executing

            // Feeds IsLoading, so a bound indicator shows for the duration of each request.
            NonHolderRegister.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);

            #endregion

            #region Logs Catch
            // Any exception from the request is reported as the connection message. Subscribing
            // here also keeps the error from reaching ReactiveUI's default exception handler.
            NonHolderRegister.ThrownExceptions.Subscribe(ex =>
            {
                RegisterError = AppResources.CheckInternetConnection;
            });



            // Countries are requested once, at construction. Results are moved to the main thread
            // because CountryCollection is bound to the UI.
            GetAllCountries().ObserveOn(RxApp.MainThreadScheduler).Subscribe((countries) =>
            {

                CountryCollection = new ObservableCollection<Countries>(countries);

            });



            // WhenAnyObservable emits each successful command result.
            this.WhenAnyObservable(x => x.NonHolderRegister).ObserveOn(RxApp.MainThreadScheduler).Subscribe((response) =>
            {



                // The previous error is cleared first, so a stale message never sits beside a new
                // outcome.
                RegisterError = "";
                // A non-null id means success. The response is written to the cache first, and
                // navigation runs only after the insert completes, resetting the stack so back
                // does not return to this form.
                if (response.id != null)
                {
                    // Save the Registration Details
                    BlobCache.LocalMachine.InsertObject("LASTREGISTERED", response).
                  ObserveOn(RxApp.MainThreadScheduler).
                  Subscribe((x) =>
                 {

                     // Go on to OTP Verification
                     HostScreen.Router.NavigateAndReset.Execute(new OTPVerificationViewModel("","",response)).Subscribe();
                     
                 });

                }
                else
                {

                    // Only the text between the first and second "Email" is shown. "Email already
                    // registered" splits into "" and " already registered", so the message becomes
                    // " already registered" with its leading space.
                    if(response.message.Contains("Email"))
                    {
                        string[] n = response.message.Split(new string[] { "Email" }, StringSplitOptions.None);
                        RegisterError = n[1];
                    }
                    else{
                        RegisterError = response.message;
                    }


                }
            });


            // Only a City value of exactly three characters, with a nationality from Countries,
            // starts a lookup; a null City would throw on Length here. The throttle waits one
            // quiet second before searching.
            this.WhenAnyValue(x => x.City)
                .Where(x => x.Length == 3 && PatternStrings.Countries.Contains(Nationality))
                .DistinctUntilChanged()
                .Throttle(TimeSpan.FromSeconds(1))
                .Subscribe((n) =>
                {

                    // The country code is taken from the Abbreviations entry at the same index as
                    // Nationality in Countries, so the two arrays must stay in step.
                    string abbreviation = PatternStrings.Abbreviations[Array.IndexOf(PatternStrings.Countries, Nationality)];

                    // The suggestion list is replaced on the main thread, possibly twice: once
                    // from cache and once after the fetch.
                    GetAllCitiesFor(abbreviation,n).ObserveOn(RxApp.MainThreadScheduler).Subscribe((cities) =>
                    {

                            CityCollection = new ObservableCollection<Cities>(cities);

                    });

                });
            


            // FirstName, LastName and OMobileNo reach the shared user only through these
            // subscriptions; the combiner reads FirstName but does not copy it.
            this.WhenAnyValue(x => x.FirstName)
                .Subscribe((n) =>
                {

                    user.FirstName = n;


                });

            this.WhenAnyValue(x => x.LastName)
                .Subscribe((n) =>
                {

                    user.LastName = n;


                });

            this.WhenAnyValue(x => x.OMobileNo)
                .Subscribe((n) =>
                {

                    user.OMobileNo = n;


                });

            // This subscription and the combiner both write Username, so a changed e-mail lands
            // there either way.
            this.WhenAnyValue(x => x.Email)
                .Subscribe((n) =>
                {

                    user.Username = n;


                });

            // City reaches the user both here and in the combiner, so both writes store the same
            // value.
            this.WhenAnyValue(x => x.City)
                .Subscribe((n) =>
                {

                    user.City = n;


                });

            this.WhenAnyValue(x => x.TimeTOCall)
                    .Subscribe((n) =>
                    {

                        // The time of day is added to today's midnight and formatted on a 12-hour
                        // clock. For example, 14:30 becomes "02:30 PM" in a culture whose PM
                        // designator is "PM".
                        user.CallTime = DateTime.Today.Add(n).ToString("hh:mm tt");


                    });


            #endregion
        }


        /// <summary>
        /// Completes at once with a new, empty UserRegistrationResponse; awaiting the completed
        /// task adds no delay.
        /// </summary>
        public async Task<UserRegistrationResponse> MyNullTask()
        {
            UserRegistrationResponse userDetails = new UserRegistrationResponse();

            await Task.FromResult(true);

            return userDetails;
        }


        #region GET COUNTRY LIST


        IObservable<List<Countries>> GetAllCountries()
        {
            // GetAndFetchLatest can emit twice, first the cached list and then the fetched one, so
            // the collection may be replaced a second time. A failed fetch just ends the sequence.
            return BlobCache.LocalMachine.GetAndFetchLatest("COUNTRIES", async () =>
            {

                return await App.userManager.GetAllCountries();

            },
                offset =>
                {
                    // The predicate gets the time the cached entry was written. Written at 10:00
                    // and read at 10:31, elapsed is 31 minutes, so a fresh fetch runs; at 10:20
                    // the cached list alone is used.
                    var elapsed = DateTimeOffset.Now - offset;
                    return elapsed > new TimeSpan(0, 30, 0);
                }).Catch(Observable.Empty<List<Countries>>());
        }
        #endregion

        #region GET CITY LIST


        IObservable<List<Cities>> GetAllCitiesFor(string countrycode, string searchstring)
        {

            // The cache key is the search text followed by the country code, so "Riy" with code
            // "SA" is cached as "RiySA" and each prefix and country pair gets its own entry.
            // A failed fetch just ends the sequence, leaving the suggestions shown.
            string searchkey = searchstring + countrycode;

            return BlobCache.LocalMachine.GetAndFetchLatest(searchkey, async () =>
            {

                return await App.userManager.GetAllCitiesByCountry(countrycode, searchstring);

            },
                offset =>
                {
                    // Same thirty-minute rule as the country list, applied to each search-key
                    // entry separately.
                    var elapsed = DateTimeOffset.Now - offset;
                    return elapsed > new TimeSpan(0, 30, 0);
                }).Catch(Observable.Empty<List<Cities>>());
        }
        #endregion
    }
}
