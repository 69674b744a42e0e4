/*
 * ReactiveUI view model for editing a non-customer profile. The constructor fills the bindable
 * properties and a NonCustomerUserProfileUpdate payload from a prefetched UserProfile.
 * Subscriptions then copy each later edit into that payload and set ShouldSave. UpdateProfile
 * sends the payload through App.userManager; IsLoading follows its execution, any exception sets
 * UpdateError to a connectivity message, and each result either raises ShowAlert or shows its
 * message as the error. goBack resets navigation to a fresh HomeViewModel.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Api;
using eServiceXamarinFrontEnd.Model;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class NonCustomerProfileViewModel : ReactiveObject, IRoutableViewModel
    {

        /// <summary>
        /// Payload that UpdateProfile submits. The property setters never write it directly; only
        /// the constructor and the change subscriptions below fill it.
        /// </summary>
        private NonCustomerUserProfileUpdate userprofile = new NonCustomerUserProfileUpdate();
        /// <summary>
        /// Backing helper for IsLoading, assigned through the out parameter of ToProperty in the
        /// constructor.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public ReactiveCommand<Object, UserProfileUpdateResponse> UpdateProfile { get; protected set; }
        string _updateError;
        string _customerID;
        string _firstname;
        string _lastname;
        string _nationalID;
        string _mobilenumber;
        string _othermobilenumber;
        string _emailID;
        string _address;
        string _timetocall = "12:00 AM";
        /// <summary>
        /// Nothing in this class sets it back to false, so once an edit is made it stays true for
        /// the life of the view model.
        /// </summary>
        bool _shouldSave;
        bool _showAlert;

        /// <summary>
        /// prefetcheduser is dereferenced at once, so it must not be null. When screen is null, the
        /// IScreen registered with Splat's Locator is used.
        /// </summary>
        public NonCustomerProfileViewModel(UserPolicyDetail userholder, UserProfile prefetcheduser, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            CustomerID = "";
            NationalID = "";
            FirstName = prefetcheduser.firstName;
            LastName = prefetcheduser.lastName;
            MobileNumber = prefetcheduser.mobileNo;
            OtherMobileNumber = prefetcheduser.oMobileNo;
            EmailID = prefetcheduser.email;
            // The display value falls back to "12:00 AM", but the payload below keeps the raw
            // callTime, which may be null.
            Timetocall = (prefetcheduser.callTime == null) ? "12:00 AM" : prefetcheduser.callTime;
            if (prefetcheduser.contractAddress != null)
            {
                Address = prefetcheduser.contractAddress;
            }
            else
            {
                Address = "";
            }
            // Seeding the payload means a field the user never touches is still sent with its
            // prefetched value. ContractAddress takes the normalised Address, so a null
            // contractAddress is sent as "".
            userprofile.Email = prefetcheduser.email;
            userprofile.Mobileno = prefetcheduser.mobileNo;
            userprofile.ContractAddress = Address;
            userprofile.FirstName = prefetcheduser.firstName;
            userprofile.LastName = prefetcheduser.lastName;
            userprofile.OMobileNo = prefetcheduser.oMobileNo;
            userprofile.CallTime = prefetcheduser.callTime;


            // WhenAnyValue emits the current value on subscribe, and Skip(1) drops it so the
            // seeding above does not flag a change. For example, if FirstName is "x" when
            // subscribed, that value is skipped; typing "xy" then sets ShouldSave and the
            // payload's FirstName to "xy". The same pattern repeats for each field below.
            this.WhenAnyValue(x => x.FirstName).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.FirstName = x;
            });
            this.WhenAnyValue(x => x.LastName).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.LastName = x;
            });
            this.WhenAnyValue(x => x.Timetocall).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.CallTime = x;
            });
            this.WhenAnyValue(x => x.MobileNumber).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.Mobileno = x;
            });
            this.WhenAnyValue(x => x.OtherMobileNumber).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.OMobileNo = x;
            });
            this.WhenAnyValue(x => x.EmailID).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.Email = x;
            });
            this.WhenAnyValue(x => x.Address).Skip(1).DistinctUntilChanged().Subscribe(x => {
                ShouldSave = true;
                userprofile.ContractAddress = x;
            });
            // The command parameter is ignored; each run sends the whole payload in its state at
            // that moment.
            UpdateProfile = ReactiveCommand.CreateFromTask<Object, UserProfileUpdateResponse>(async _ =>
            {
                return await App.userManager.UpdateNonCustomerUserProfile(userprofile);
            });

            // IsLoading is true while an update is in flight.
            UpdateProfile.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);
            // Every failure, whatever its cause, is reported as a connectivity problem. Observing
            // ThrownExceptions also stops ReactiveUI from passing the error to its default
            // handler, which would rethrow it.
            UpdateProfile.ThrownExceptions.Subscribe(ex =>
            {
                UpdateError = Resx.AppResources.CheckInternetConnection;
            });
            // Emits each result that completes without an exception. A null message is treated as
            // success.
            this.WhenAnyObservable(x => x.UpdateProfile).Subscribe(response =>
            {
                if (response.message == null)
                {
                    ShowAlert = true;
                }
                else
                {
                    UpdateError = response.message;
                }
            });

        }

        /// <summary>
        /// NavigateAndReset clears the navigation stack. Execute returns an observable that does
        /// nothing until it is subscribed, so the Subscribe call is what starts the navigation.
        /// </summary>
        public void goBack()
        {
            HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen,false)).Subscribe();
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading.Value;
            }
        }
        public string UpdateError
        {
            get { return _updateError; }
            set { this.RaiseAndSetIfChanged(ref _updateError, value); }
        }
        /// <summary>
        /// Localised profile title, used as this view model's router path segment.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return Resx.AppResources.ProfileinformationText;
            }
        }

        public string CustomerID
        {
            get
            {
                return _customerID;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _customerID, value);
            }
        }

        public string FirstName
        {
            get
            {
                return _firstname;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _firstname, value);
            }
        }

        public string LastName
        {
            get
            {
                return _lastname;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _lastname, value);
            }
        }

        public string NationalID
        {
            get
            {
                return _nationalID;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _nationalID, value);
            }
        }

        public string MobileNumber
        {
            get
            {
                return _mobilenumber;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _mobilenumber, value);
            }
        }
        public string OtherMobileNumber
        {
            get
            {
                return _othermobilenumber;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _othermobilenumber, value);
            }
        }
        public string EmailID
        {
            get
            {
                return _emailID;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _emailID, value);
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _address, value);
            }
        }
        public string Timetocall
        {
            get
            {
                return _timetocall;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _timetocall, value);
            }
        }
        public bool ShouldSave
        {
            get
            {
                return _shouldSave;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _shouldSave, value);
            }
        }
        public bool ShowAlert
        {
            get
            {
                return _showAlert;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _showAlert, value);
            }
        }

        public IScreen HostScreen { get; protected set; }
    }
}
