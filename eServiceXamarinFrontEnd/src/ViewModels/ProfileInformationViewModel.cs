/*
 * Shows a user's profile for editing and sends changes through App.userManager.UpdateUserProfile.
 * The constructor fills the display properties from the prefetched profile and seeds a separate
 * UserProfileUpdate request object. It then subscribes to edits, so later changes mark ShouldSave;
 * for the mobile number, e-mail and address, the new value is also copied into that request. The
 * UpdateProfile command sends the request: its execution state drives IsLoading, its exceptions
 * set UpdateError, and its result sets either ShowAlert or UpdateError. goBack leaves the page by
 * resetting navigation to a HomeViewModel.
 */
using System;
using Xamarin.Forms;
using System.Reactive.Linq;
using Splat;
using System.Reactive;
using ReactiveUI;
using System.Runtime.CompilerServices;
using System.Linq;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ProfileInformationViewModel : ReactiveObject, IRoutableViewModel
    {
        public ReactiveCommand<object, UserProfileUpdateResponse> UpdateProfile { get; protected set; }
        /// <summary>
        /// The request payload shared by the edit subscriptions and the command. The same instance
        /// is sent on every execution, so it carries all edits made since construction.
        /// </summary>
        UserProfileUpdate userprofile = new UserProfileUpdate();
        /// <summary>
        /// Assigned through the out parameter of ToProperty in the constructor.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading => _isLoading.Value;

        string _updateError;
        public string UpdateError
        {
            get { return _updateError; }
            set { this.RaiseAndSetIfChanged(ref _updateError, value); }
        }

        public string UrlPathSegment
        {
			get { return AppResources.ProfileinformationText; }
        }

        public IScreen HostScreen { get; protected set; }

        string _customerID;
        public string CustomerID
        {
            get { return _customerID; }
            set { this.RaiseAndSetIfChanged(ref _customerID, value); }
        }

        string _firstname;
        public string FirstName
        {
            get { return _firstname; }
            set { this.RaiseAndSetIfChanged(ref _firstname, value); }
        }

        string _lastname;
        public string LastName
        {
            get { return _lastname; }
            set { this.RaiseAndSetIfChanged(ref _lastname, value); }
        }

        string _nationalID;
        public string NationalID
        {
            get { return _nationalID; }
            set { this.RaiseAndSetIfChanged(ref _nationalID, value); }
        }

        string _mobilenumber;
        public string MobileNumber
        {
            get { return _mobilenumber; }
            set { this.RaiseAndSetIfChanged(ref _mobilenumber, value); }
        }

        string _othermobilenumber;
        public string OtherMobileNumber
        {
            get { return _othermobilenumber; }
            set { this.RaiseAndSetIfChanged(ref _othermobilenumber, value); }
        }

        string _emailID;
        public string EmailID
        {
            get { return _emailID; }
            set { this.RaiseAndSetIfChanged(ref _emailID, value); }
        }

        string _address;
        public string Address
        {
            get { return _address; }
            set { this.RaiseAndSetIfChanged(ref _address, value); }
        }


        bool _shouldSave;
        public bool ShouldSave
        {
            get { return _shouldSave; }
            set { this.RaiseAndSetIfChanged(ref _shouldSave, value); }
        }

        bool _showAlert;
        public bool ShowAlert
        {
            get { return _showAlert; }
            set { this.RaiseAndSetIfChanged(ref _showAlert, value); }
        }

        public ProfileInformationViewModel(UserPolicyDetail userholder, UserProfile prefetcheduser, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // The branch taken decides the request's starting values. With a clientid, CustomerID
            // shows accountno, and the request starts from userholder's emailId and mobilework
            // rather than the prefetched e-mail and mobile shown on screen.
            if (userholder.clientid != null)
            {
                CustomerID = userholder.accountno;
                NationalID = prefetcheduser.customerId;
                FirstName = prefetcheduser.firstName;
                LastName = prefetcheduser.lastName;
                MobileNumber = prefetcheduser.mobileNo;
                OtherMobileNumber = prefetcheduser.oMobileNo;
				EmailID = prefetcheduser.email;
				// A null contractAddress is shown as an empty string.
				if(prefetcheduser.contractAddress!=null)
				{
					Address = prefetcheduser.contractAddress;
				}
				else
				{
					Address = "";

				}


                userprofile.Email = userholder.emailId;
                userprofile.Mobileno = userholder.mobilework;
                // In both branches the request's address starts empty even when an address is
                // displayed; it is filled only after the user edits Address.
                userprofile.ContractAddress = "";
            }
            else
            {
                // Without a clientid the identifiers are blanked and OtherMobileNumber is never
                // assigned, so it stays null.
                CustomerID = "";
                NationalID = "";
                FirstName = prefetcheduser.firstName;
                LastName = prefetcheduser.lastName;
                MobileNumber = prefetcheduser.mobileNo;
                EmailID = prefetcheduser.email;
                if (prefetcheduser.contractAddress != null)
                {
                    Address = prefetcheduser.contractAddress;
				}
				else
				{
					Address = "";
				}

                userprofile.Email = prefetcheduser.email;
                userprofile.Mobileno = prefetcheduser.mobileNo;
                userprofile.ContractAddress = "";
            }

            // WhenAnyValue emits the current value on subscription. Skip(1) drops it so the
            // constructor's own assignments do not mark the form as changed, and
            // DistinctUntilChanged ignores repeats. Example: MobileNumber is set to "A" above and
            // then edited to "AB", which sets ShouldSave to true and Mobileno to "AB".
            this.WhenAnyValue(x => x.MobileNumber).Skip(1).DistinctUntilChanged().Subscribe(x =>
            {
                ShouldSave = true;
                userprofile.Mobileno = x;
            });

            // The update request has no field for the other number; it must not overwrite Mobileno.
            this.WhenAnyValue(x => x.OtherMobileNumber).Skip(1).DistinctUntilChanged().Subscribe(x =>
            {
                ShouldSave = true;
            });

            this.WhenAnyValue(x => x.EmailID).Skip(1).DistinctUntilChanged().Subscribe(x =>
            {
                ShouldSave = true;
                userprofile.Email = x;
            });

            this.WhenAnyValue(x => x.Address).Skip(1).DistinctUntilChanged().Subscribe(x =>
            {
                ShouldSave = true;
                userprofile.ContractAddress = x;
            });


            // The object parameter is ignored; the command sends the shared request as it stands
            // at execution time.
            UpdateProfile = ReactiveCommand.CreateFromTask<object, UserProfileUpdateResponse>(async (_) =>
            {
                return await App.userManager.UpdateUserProfile(userprofile);
            });

            // IsLoading is true while the task runs and false otherwise.
            UpdateProfile.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);

            // Any exception from the update task is reported with the connectivity resource text,
            // whatever its cause.
            UpdateProfile.ThrownExceptions.Subscribe(ex =>
            {
                UpdateError = AppResources.CheckInternetConnection;
            });

            // Receives each successful result of UpdateProfile, and a null message counts as
            // success. Because the setters notify only on change, a second success finds ShowAlert
            // already true and raises nothing, and an identical error message is not announced
            // again.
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

        public void goBack()
        {
            // NavigateAndReset clears the navigation stack and makes a new HomeViewModel its root;
            // Subscribe is what runs the command.
            HostScreen.Router.NavigateAndReset.Execute(new HomeViewModel(HostScreen, false)).Subscribe();
        }



    }
}
