using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Splat;
using System.Reactive.Linq;
using Xamarin.Forms;
using System.Reactive;
using System.Net.Http;
using Akavache;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using eServiceXamarinFrontEnd.Model;
using Newtonsoft.Json.Linq;
using eServiceXamarinFrontEnd.Resx;
using Newtonsoft.Json;
using XLabs;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class SettingsViewModel : ReactiveObject, IRoutableViewModel
    {
        public ReactiveCommand<object, bool> UpdateSettings { get; protected set; }

        Settings nSettings;
        public SettingsViewModel(UserProfile prefetcheduser, IScreen screen = null)
        {
            // nSettings is the request body sent by UpdateSettings; the WhenAnyValue subscriptions
            // below keep it in step with the bound properties.
            nSettings = new Settings();

            // All three channels start enabled until the cached or fetched settings arrive and
            // overwrite them.
            _getsms = true;
            _getemail = true;
            _getpushups = true;

            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // GetAndFetchLatest can call this handler twice, first with the cached "Notification"
            // entry and then with the fresh server copy, so the screen may update once more after
            // it appears. A fetch that fails is shown as the connection message.
            GetAllSettings()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(items => {
                GetSms = items.getSms;
                GetEmail = items.getEmail;
                GetPushUps = items.getPushUps;
                // Any notifyLanguage other than "en", null included, is shown as Arabic.
                if (items.notifyLanguage == "en")
                {
                    NotificationLanguage = "English";
                }
                else
                {
                    NotificationLanguage = "Arabic";
                }
            }, ex => UpdateError = AppResources.CheckInternetConnection);

            // Set outside the bindings because the user name never changes on this screen.
            nSettings.UserName = prefetcheduser.email;

            // Property binding
            this.WhenAnyValue(x => x.GetSms)
                .Subscribe(sms => {
                nSettings.GetSms = sms;
            });

            this.WhenAnyValue(x => x.GetEmail)
                .Subscribe(email => {
                nSettings.GetEmail = email;
            });

            this.WhenAnyValue(x => x.GetPushUps)
                .Subscribe(pushup => {
                nSettings.GetPushUps = pushup;
            });

            // WhenAnyValue fires at once with the current value, so before settings load
            // NotificationLanguage is null and this stores "en".
            this.WhenAnyValue(x => x.NotificationLanguage)
                .Subscribe(lng => {
                // Only the exact display string "Arabic" maps to "ar"; anything else is saved as
                // "en".
                if (lng == "Arabic")
                {
                    nSettings.NotifyLanguage = "ar";
                }
                else
                {
                    nSettings.NotifyLanguage = "en";
                }
            });

            // Sends nSettings as it stands when executed, so it reflects whatever the bindings
            // last wrote.
            UpdateSettings = ReactiveCommand.CreateFromTask<object, bool>
            (
                      async _ => await App.userManager.UpdateNotificationSettings(nSettings)
                    );


            // Any time the UpdateSettings command is executing, IsLoading should be
            // set to true. When false, false.
            UpdateSettings.IsExecuting.ToProperty(this, x => x.IsLoading, out _isLoading);

            // A request that fails on the way is shown as the connection message.
            UpdateSettings.ThrownExceptions.Subscribe(ex => UpdateError = AppResources.CheckInternetConnection);


            // Invoke 'UpdateSettings' and see what we received.
            // Note: WhenAnyObservable on an ReactiveCommand means "subscribe to
            // the stream yielded when the command is executing".
            this.WhenAnyObservable(x => x.UpdateSettings)
                .Subscribe(response =>
            {
                // A false result (the server refused the save) is shown through UpdateError;
                // ShowAlert is reset first, so that each save raises its own confirmation.
                if (response)
                {
                    ShowAlert = false;
                    ShowAlert = true;
                }
                else
                {
                    UpdateError = AppResources.RequestInvalid;
                }
            });
        }

        readonly ObservableAsPropertyHelper<bool> _isLoading;
        public bool IsLoading
        {
            get { return _isLoading.Value; }
        }

        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment
        {
            get
            {
                return AppResources.SettingsText;
            }
        }

        /// <summary>
        /// The server is fetched again only when the cached entry is older than 10 seconds; a newer
        /// entry is returned from the cache alone.
        /// </summary>
        IObservable<SettingsResponse> GetAllSettings()
        {
            return BlobCache.LocalMachine.GetAndFetchLatest(
            "Notification", async () => await App.userManager.getNotificationSettings(),
            offset => DateTimeOffset.Now - offset > TimeSpan.FromSeconds(10));
        }

        bool _getsms;
        public bool GetSms
        {
            get { return _getsms; }
            set
            {
                this.RaiseAndSetIfChanged(ref _getsms, value);

            }
        }

        bool _getemail;
        public bool GetEmail
        {
            get { return _getemail; }
            set
            {
                this.RaiseAndSetIfChanged(ref _getemail, value);

            }
        }

        bool _getpushups;
        public bool GetPushUps
        {
            get { return _getpushups; }
            set
            {
                this.RaiseAndSetIfChanged(ref _getpushups, value);

            }
        }

        string _notificationlanguage;
        public string NotificationLanguage
        {
            get { return _notificationlanguage; }
            set
            {
                this.RaiseAndSetIfChanged(ref _notificationlanguage, value);

            }
        }

        bool _showAlert;
        public bool ShowAlert
        {
            get { return _showAlert; }
            set
            {
                this.RaiseAndSetIfChanged(ref _showAlert, value);
            }
        }

        string _updateError;
        public string UpdateError
        {
            get { return _updateError; }
            set
            {
                this.RaiseAndSetIfChanged(ref _updateError, value);
            }
        }


    }
}
