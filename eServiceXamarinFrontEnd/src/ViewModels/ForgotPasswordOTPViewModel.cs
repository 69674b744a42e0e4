/*
 * Handles the one-time-code step of password recovery. The email and mobile number passed in are
 * kept in one OTPRequest, the typed code is copied into it, and OTPNext sends it to
 * App.userManager.VerifyOtp. A reply carrying a code clears the cached "LASTREGISTERED" entry and
 * moves on to SetPasswordViewModel; otherwise the server's message is shown, and a thrown
 * exception shows a connection notice.
 */
using System;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Model;
using Xamarin.Forms;

using ReactiveUI;
using Akavache;
using System.Net.Http;
using ModernHttpClient;
using Newtonsoft.Json;
using eServiceXamarinFrontEnd.Resx;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Splat;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class ForgotPasswordOTPViewModel : ReactiveObject, IRoutableViewModel
    {
        public string UrlPathSegment => AppResources.RegisterTitle;
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Shared by OTPNext and ResendOTP. The canVerify selector keeps its OTP field current, so
        /// each verification sends the latest typed code.
        /// </summary>
        OTPRequest otpRequest;
        string _otpno;
        public string OTPNo
        {
            get => _otpno;
            set => this.RaiseAndSetIfChanged(ref _otpno, value);
        }
        string _otpError;
        public ReactiveCommand<object, OTPResponse> OTPNext { get; protected set; }
        public ReactiveCommand<object, bool> ResendOTP { get; protected set; }
        public string OtpError
        {
            get => _otpError;
            set => this.RaiseAndSetIfChanged(ref _otpError, value);
        }
        public ForgotPasswordOTPViewModel(string email, string mobileno, IScreen screen = null)
        {
            otpRequest = new OTPRequest();
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            otpRequest.Email = email;
            otpRequest.mobileno = mobileno;
           
            // This selector both gates OTPNext and writes each new OTPNo into otpRequest.OTP.
            // Empty or whitespace-only input disables the command.
            var canVerify = this.WhenAnyValue(
                x => x.OTPNo,
                (otp) =>
                {
                    otpRequest.OTP = otp;
                    return !string.IsNullOrWhiteSpace(otp);
                }
                );
            OTPNext = ReactiveCommand.CreateFromTask(async (object _) =>
                       await App.userManager.VerifyOtp(otpRequest), canVerify);
            OTPNext.ThrownExceptions
              .Subscribe(ex =>
              {
                  // Clearing first means RaiseAndSetIfChanged sees a change even when the same
                  // message is set twice in a row, so the view is notified again.
                  OtpError = "";
                  OtpError = AppResources.CheckInternetConnection;
              });
            this.WhenAnyObservable(x => x.OTPNext)
                .Subscribe((otpresponse) =>
                {
                    OtpError = "";
                    // The server checks the OTP; the code it gives for setting the password says it passed.
                    if (otpresponse.code != null)
                    {
                        // Navigation waits until the cache entry is removed, then runs on the UI
                        // thread via RxApp.MainThreadScheduler.
                        BlobCache.LocalMachine.InvalidateObject<UserRegistrationResponse>("LASTREGISTERED")
                      .ObserveOn(RxApp.MainThreadScheduler)
                      .Subscribe((x) =>
                      {
                          // NavigateAndReset clears the navigation stack, so going back cannot
                          // return to this page.
                          this.HostScreen.Router.NavigateAndReset.Execute(new SetPasswordViewModel(otpresponse.mobileno,otpresponse.Email,otpresponse.code)).Subscribe();
                      });
                    }
                    else
                    {

                        OtpError = otpresponse.message;
                    }
                });
            // Only the email is sent, and unlike OTPNext this command has no can-execute
            // condition.
            ResendOTP = ReactiveCommand.CreateFromTask(async (object _) => await App.userManager.ResendOTP(otpRequest.Email));
        }

    }
}
