/*
 * Drives OTP verification after registration. The constructor copies the registration response,
 * customer ID and policy number into one request object. It enables verification once an OTP is
 * typed and sends the request to the user manager. On success it invalidates the cached
 * registration and resets navigation to password setup. Exceptions from the call show a connection
 * message, and rejections show the server's own message. Resending uses only the stored mobile
 * number.
 */
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Linq;

using Splat;
using Xamarin.Forms;
using Akavache;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.Resx;
using ModernHttpClient;
using System.Net.Http;

using ReactiveUI.XamForms;


namespace eServiceXamarinFrontEnd.ViewModels
{
    public class OTPVerificationViewModel : ReactiveObject, IRoutableViewModel
    {
        #region OTP
        public ReactiveCommand<object, NFOTPResponse> OTPNext { get; protected set; }

        NFOTPRequest otpRequest = new NFOTPRequest();
        #endregion

        #region Resend OTP

        public ReactiveCommand<object, bool> ResendOTP { get; protected set; }

        #endregion

        public OTPVerificationViewModel(string custID, string policyNo, NFUserRegistrationResponse userResponse, IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            otpRequest.Email = userResponse.email;
            otpRequest.mobileno = userResponse.mobileNo;
            otpRequest.Username = userResponse.userName;
            otpRequest.OMobileNo = userResponse.oMobileNo;
            otpRequest.Nationality = userResponse.nationality;
            otpRequest.City = userResponse.city;
            otpRequest.CallTime = userResponse.callTime;
            otpRequest.FirstName = userResponse.firstName;
            otpRequest.LastName = userResponse.lastName;

            otpRequest.CustomeID = custID;
            otpRequest.PolicyNo = policyNo;

            // The selector also writes each typed value into otpRequest, so the request holds the
            // latest OTP before OTPNext runs. Blank or whitespace-only input disables the command.
            var canVerify = this.WhenAnyValue(x => x.OTPNo, otp => {
                otpRequest.OTP = otp;
                return !string.IsNullOrWhiteSpace(otp);
});
            OTPNext = ReactiveCommand.CreateFromTask<object, NFOTPResponse>(async _ => {
                return await App.userManager.NFVerifyOtp(otpRequest);
            }, canVerify);

            // Clearing OtpError first forces a change notification even when the same connection
            // message is already showing, because RaiseAndSetIfChanged raises only when the value
            // changes.
            OTPNext.ThrownExceptions.Subscribe(ex => {
                OtpError = "";
                OtpError = AppResources.CheckInternetConnection;
            });


            // WhenAnyObservable subscribes to the command's results, so this runs once for each
            // verify call that completes without an exception.
            this.WhenAnyObservable(x=>x.OTPNext).Subscribe(otpresponse => {

                OtpError = "";

                // The server checks the OTP; the code it gives for setting the password says it passed.
                if (otpresponse.code != null)
                {

                    // The stored registration is invalidated before leaving the page. Navigation
                    // happens on the main thread because it changes the UI.
                    BlobCache.LocalMachine.InvalidateObject<UserRegistrationResponse>("LASTREGISTERED").ObserveOn(RxApp.MainThreadScheduler)
                        .Subscribe(x =>
                {
                    HostScreen.Router.NavigateAndReset.Execute(new SetPasswordViewModel(otpresponse.mobileno,otpresponse.email,otpresponse.code)).Subscribe();
                });
                }
                else
                {
                    OtpError = otpresponse.message;
                }
            });

            ResendOTP = ReactiveCommand.CreateFromTask<object, bool>(async _ =>
           {
               // Only the mobile number is sent, and nothing in this class subscribes to the
               // returned flag.
               return await App.userManager.ResendOTP(otpRequest.mobileno);
           });

        }

        public string UrlPathSegment { get { return AppResources.RegisterTitle; } }

        public IScreen HostScreen { get; protected set; }
        private string _otpno;
        public string OTPNo
        {
            get { return _otpno; }
            set { this.RaiseAndSetIfChanged(ref _otpno, value); }
        }


        private string _otpError;
        public string OtpError
        {
            get { return _otpError; }
            set { this.RaiseAndSetIfChanged(ref _otpError, value); }
        }
    }
}
