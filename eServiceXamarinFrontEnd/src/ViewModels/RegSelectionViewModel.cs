/*
 * Drives the registration choice screen: the user picks policyholder or non-policyholder, enters a
 * national ID and mobile number, then runs Register. The command is enabled only while the inputs
 * suit the chosen mode and no error is set. Every result goes through one subscription.
 * Non-holders navigate straight to the non-policyholder view. Holders either navigate with the
 * first returned detail or see a localized error mapped from its message, and exceptions from the
 * call show a connection error instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class RegSelectionViewModel : ReactiveObject, IRoutableViewModel
    {
        private string _selectedState;
        private bool _isHolder;
        private string _nationalId;
        private string _mobile;
        private bool _error;
        private string _errorText;
        private readonly ObservableAsPropertyHelper<bool> _isLoading;
        public ReactiveCommand<object, List<UserPolicyDetail>> Register { get; protected set; }

        public RegSelectionViewModel(IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            Error = false;
            IsHolder = true;
            // Any change to the ID, mobile or holder flag clears the error, which re-enables the
            // command through noError. A blank ID or mobile blocks holders only: with IsHolder
            // false and both fields empty this still yields true.
            var inputsValid = this.WhenAnyValue(x => x.NationalID, x => x.Mobile, x => x.IsHolder, (nid, mob, holder) => {
                Error = false; 
                ErrorText = "";
                if (string.IsNullOrWhiteSpace(nid) || string.IsNullOrWhiteSpace(mob))
                    if (IsHolder)
                        return false;
                return true;
            });
            var noError = this.WhenAnyValue(x => x.Error, err =>
            {
                if (err)
                    return false;
                return true;
            });
            // DistinctUntilChanged stops CanExecute from re-emitting when the combined state has
            // not changed.
            var canRegister = inputsValid.CombineLatest(noError, (a,b) => a && b).DistinctUntilChanged();
            Register = ReactiveCommand.CreateFromTask<object, List<UserPolicyDetail>>(async _ =>
            {
                // Non-holders need no server lookup. An empty list is returned so the shared
                // result subscription still runs and navigates.
                if (IsHolder == false)
                    return await MyNullTask();
                return await App.userManager.getUserPolicyList(NationalID, Mobile);
            },canRegister);
            _isLoading = Register.IsExecuting.ToProperty(this, x => x.IsLoading);
            // Handling ThrownExceptions here turns a failed lookup into a visible error, which
            // also disables the command until an input changes.
            Register.ThrownExceptions.Subscribe(ex =>
            {
                Error = true;
                ErrorText = AppResources.CheckInternetConnection;
            });
            // WhenAnyObservable emits each value the Register command returns, so this handler
            // runs once per successful execution.
            this.WhenAnyObservable(x => x.Register).Subscribe(response =>
            {
                if (IsHolder == false)
                {
                    HostScreen.Router.Navigate.Execute(new RegNonPolicyHolderViewModel()).Subscribe();
                }
                else
                {
                    // Only the first entry is read, and a null message is treated as a successful
                    // lookup.
                    if (response[0].message == null)
                        HostScreen.Router.Navigate.Execute(new RegPolicyHolderViewModel(response[0])).Subscribe();
                    else
                    {
                        // Tabs and line breaks are stripped so that surrounding whitespace in the
                        // message still matches a case. An unmatched code keeps the current
                        // ErrorText but still sets Error.
                        switch (Regex.Replace(response[0].message, @"\t|\n|\r", ""))
                        {
                            case "invalidnatormoboremail":
                                ErrorText = AppResources.invalidnatormoboremail;
                                break;
                            case "invalidmoboremail":
                                ErrorText = AppResources.invalidmoboremail;
                                break;
                            case "invalidnat":
                                ErrorText = AppResources.invalidnat;
                                break;
                            case "mobilematcherror":
                                // The mobile mismatch text is a format string that receives the
                                // customer care number from the same entry.
                                ErrorText = string.Format(AppResources.mobilematcherror, response[0].customercarenumber);
                                break;
                            case "alreadyregistered":
                                ErrorText = AppResources.alreadyregistered;
                                break;
                            case "customernotfound":
                                ErrorText = AppResources.customernotfound;
                                break;
                            default:
                                break;
                        }
                        // Setting Error makes noError false, which disables Register until the ID,
                        // mobile or selection changes.
                        Error = true;
                    }
                }
            });

            this.WhenAnyValue(x => x.SelectedState).Subscribe(
                n =>
                {
                    Error = false;
                    // Only the exact non-policyholder text clears IsHolder, so any other
                    // selection, including null, counts as a holder.
                    IsHolder = (n == AppResources.NewCustomer_Non_policyholderText)?false:true;
                });
        }

        /// <summary>
        /// Returns an empty list through an already completed task, so the command's async lambda
        /// can await both branches alike.
        /// </summary>
        public async Task<List<UserPolicyDetail>> MyNullTask()
        {
            List<UserPolicyDetail> userDetails = new List<UserPolicyDetail>();
            await Task.FromResult(true);
            return userDetails;
        }
        /// <summary>
        /// The router uses the localized registration title as this view's path segment.
        /// </summary>
        public string UrlPathSegment
        {
            get { return AppResources.RegisterTitle; }
        }

        public IScreen HostScreen { get; protected set; }

        public string SelectedState
        {
            get { return _selectedState; }
            set { this.RaiseAndSetIfChanged(ref _selectedState, value); }
        }

        public bool IsHolder
        {
            get { return _isHolder; }
            set { this.RaiseAndSetIfChanged(ref _isHolder, value); }
        }
        public string NationalID
        {
            get { return _nationalId; }
            set { this.RaiseAndSetIfChanged(ref _nationalId, value); }
        }
        public string Mobile
        {
            get { return _mobile; }
            set { this.RaiseAndSetIfChanged(ref _mobile, value); }
        }

        public bool Error
        {
            get { return _error; }
            set { this.RaiseAndSetIfChanged(ref _error, value); }
        }
        public string ErrorText
        {
            get { return _errorText; }
            set { this.RaiseAndSetIfChanged(ref _errorText, value); }
        }
        /// <summary>
        /// True while Register is executing; it is fed by the IsExecuting helper created in the
        /// constructor.
        /// </summary>
        public bool IsLoading => _isLoading.Value;

    }
}
