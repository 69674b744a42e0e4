/*
 * Runs the home screen. The constructor resolves the host screen, records the platform and device
 * identifier, then loads the user profile from the local cache while refreshing it in the
 * background. Each profile that arrives fills the bound properties and then starts the policy
 * load, FCM registration and notification loading, in that order. Commands and public methods push
 * other view models onto HostScreen.Router and pass the shared user and userdetails fields as they
 * stand at that moment. Sign-out unregisters the stored FCM token, logs out, clears LocalMachine
 * and resets navigation to login.
 */
using System;
using ReactiveUI;
using System.Reactive;
using eServiceXamarinFrontEnd.Views;
using System.Reactive.Linq;
using Xamarin.Forms;
using Plugin.Media;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using eServiceXamarinFrontEnd.Model;
using System.Threading.Tasks;
using System.Globalization;
using Syncfusion.SfAutoComplete.XForms;
using eServiceXamarinFrontEnd.Resx;
using Splat;
using Akavache;

namespace eServiceXamarinFrontEnd.ViewModels
{
	public class HomeViewModel : ReactiveObject, IRoutableViewModel
	{
		public string UrlPathSegment { get { return "hey"; } }

		public IScreen HostScreen { get; protected set; }

		public ReactiveCommand<Unit, IRoutableViewModel> NewComlaintReqst { get; protected set; }

		public ReactiveCommand<Unit, IRoutableViewModel> ReOpenComplaint { get; protected set; }

		public ReactiveCommand<Unit, IRoutableViewModel> EscalateComplaint { get; protected set; }

		public ReactiveCommand<Unit, Unit> StatusInformation { get; protected set; }

		public ReactiveCommand<Unit, IRoutableViewModel> PolicyDetails { get; protected set; }

		public ReactiveCommand<Unit, IRoutableViewModel> ProfileInformation { get; protected set; }

		public ReactiveCommand<Unit, Unit> PaymentDues { get; protected set; }

		string emailid;

		/// <summary>
		/// This stays null on platforms other than iOS and Android, because the switch has no
		/// default, and it is passed as-is to getUserProfile and Logout.
		/// </summary>
		string platform;

		string deviceid;

		/// <summary>
		/// showFeedback requests questions only while this is false.
		/// </summary>
		bool isFeedbackExecuting = false;

		/// <summary>
		/// This list is replaced whole when policy data arrives, never mutated, so readers see
		/// either the old list or the new one.
		/// </summary>
		List<UserPolicyDetail> userdetails = new List<UserPolicyDetail>();
		UserProfile user = new UserProfile();


		private string _gotoList;

		public string GotoList
		{
			get { return _gotoList; }
			set { this.RaiseAndSetIfChanged(ref _gotoList, value); }
		}

		private string _customername;

		public string CustomerName
		{
			get { return _customername; }
			set { this.RaiseAndSetIfChanged(ref _customername, value); }
		}

		private string _id;

		public string ID
		{
			get { return _id; }
			set { this.RaiseAndSetIfChanged(ref _id, value); }
		}

		bool _languageChanged = false;

		public bool LanguageChanged
		{
			get { return _languageChanged; }
			set { this.RaiseAndSetIfChanged(ref _languageChanged, value); }
		}

		private string _customerid;

		public string CustomerID
		{
			get { return _customerid; }
			set { this.RaiseAndSetIfChanged(ref _customerid, value); }
		}

		private string _search;

		public string Search
		{
			get { return _search; }
			set { this.RaiseAndSetIfChanged(ref _search, value); }
		}

		string _signOffSignal;

		public string SignOffSignal
		{
			get { return _signOffSignal; }
			set { this.RaiseAndSetIfChanged(ref _signOffSignal, value); }
		}

		string _feedbackSignal;

		public string FeedbackSignal
		{
			get { return _feedbackSignal; }
			set { this.RaiseAndSetIfChanged(ref _feedbackSignal, value); }
		}

		bool _isPolicyHolder = true;

		public bool IsPolicyHolder
		{
			get { return _isPolicyHolder; }
			set { this.RaiseAndSetIfChanged(ref _isPolicyHolder, value); }
		}
		int _notificationcount;
		/// <summary>
		/// This mirrors msgCount of the last entry in the cached "FCMMESSAGE" list;
		/// setNotificationCount resets it to zero.
		/// </summary>
		public int NotificationCount
		{
			get
			{
				return _notificationcount;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _notificationcount, value);
			}
		}
		public List<NotificationResponse> NotificationList = new List<NotificationResponse>();

		public HomeViewModel(IScreen screen = null, bool shouldshowhelp = false)
		{
			// With no screen passed, the IScreen registered in Splat's Locator is used.
			HostScreen = screen ?? Locator.Current.GetService<IScreen>();
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					{
						platform = "IOS";
						break;
					}
				case Device.Android:
					{
						platform = "ANDROID";
						break;
					}
			}
			var device = DependencyService.Get<IDevice>();
			deviceid = device.GetIdentifier();
			// GetAndFetchLatest can emit twice, first the cached profile and then the fetched one,
			// so this body can run twice and repeat the policy load, FCM registration and
			// notification fetch.
			GetUserData().ObserveOn(RxApp.MainThreadScheduler).Subscribe(user =>
				{
					this.user = user;
					// The names are joined with a space and a trailing "!", so firstName "A" and
					// lastName "B" give "A B!".
					CustomerName = user.firstName + " " + user.lastName + "!";
					CustomerID = string.IsNullOrEmpty(user.customerId) ? "" : user.customerId;
					// An empty but non-null customerId still counts as a policy holder, while
					// CustomerID shows "" for both null and empty.
					IsPolicyHolder = user.customerId != null;
					ID = user.id;
					this.emailid = user.email;
					// userdetails keeps its initial empty list until this emits; commands that
					// take its first policy before then, or after a failed load, get none.
					GetUserPolicyData().ObserveOn(RxApp.MainThreadScheduler).Subscribe(policies =>
					{
						this.userdetails = policies;
					});	
					// SubcribeFCM reads ID and getNotifications reads emailid, so both calls must
					// stay after those assignments.
					SubcribeFCM();
					getNotifications();

				});
			// Each command builds its target view model when it runs, so it reads userdetails and
			// user as they are at that moment.
			NewComlaintReqst = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new NewComplaintRequestViewModel(this.userdetails, HostScreen)));
			EscalateComplaint = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new EscalatedComplaintListViewModel(HostScreen)));
			ReOpenComplaint = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ReOpenedComplaintsListViewModel(this.user.customerId, HostScreen)));
			ProfileInformation = ReactiveCommand.CreateFromObservable(GotoProfile);
			PolicyDetails = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new PolicyListViewModel(this.userdetails, HostScreen)));

			// The timer fires once, two seconds after construction, and navigates to the user
			// guide only when shouldshowhelp was true.
			Observable.Timer(TimeSpan.FromSeconds(2)).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => {
			if (shouldshowhelp)
			HostScreen.Router.Navigate.Execute(new UserGuideViewModel(HostScreen)).Subscribe();
			});
		}

		/// <summary>
		/// Both branches take the first policy, or an empty one while none is loaded.
		/// </summary>
		IObservable<IRoutableViewModel> GotoProfile()
		{
			if (IsPolicyHolder)
			{
				return HostScreen.Router.Navigate.Execute(new ProfileInformationViewModel(userdetails.FirstOrDefault() ?? new UserPolicyDetail(), this.user, HostScreen));
			}
			else
			{
				return HostScreen.Router.Navigate.Execute(new NonCustomerProfileViewModel(userdetails.FirstOrDefault() ?? new UserPolicyDetail(), this.user, HostScreen));
			}
		}

		public void gotoHelp()
		{
			HostScreen.Router.Navigate.Execute(new UserGuideViewModel(HostScreen)).Subscribe();
		}

		public void setLanguage(string language)
		{
			// Only Android and iOS change the language; on other platforms nothing happens, and
			// LanguageChanged keeps its value.
			if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
			{
				// Resetting to false first means each successful call raises a change to true; a
				// null language leaves it false.
				LanguageChanged = false;
				if (language != null)
				{
					string lan = "en";
					// Only the exact string "Arabic" selects "ar-AE"; any other non-null value,
					// such as "English" or "arabic", falls back to "en".
					if (language == "Arabic") lan = "ar-AE";
					var currentLocale = new CultureInfo(lan);
					AppResources.Culture = currentLocale;
					DependencyService.Get<ILocalize>().SetLocale(currentLocale);
					TranslateExtension.setCultureWithString(lan);
					LanguageChanged = true;
					// The choice is stored under "Language" in LocalMachine, which signOut's
					// InvalidateAll also clears.
					BlobCache.LocalMachine.InsertObject("Language", lan).Subscribe(x => { });

					// The policy list is loaded again after the culture changes, and userdetails
					// is replaced when it arrives.
					GetUserPolicyData().ObserveOn(RxApp.MainThreadScheduler).Subscribe(policies =>
					{
						this.userdetails = policies;
					});
				}


			}
		}

		public void showList()
		{
			if (IsPolicyHolder)
			{
				// A policy holder's complaint list takes the account number of the first policy, if one is loaded.
				HostScreen.Router.Navigate.Execute(new ComplaintsListViewModel(this.user, this.user.customerId, this.userdetails.FirstOrDefault()?.accountno, IsPolicyHolder, StatusTypes.All, HostScreen)).Subscribe();
			}
			else
			{
				HostScreen.Router.Navigate.Execute(new SuggestionsListViewModel(this.user, IsPolicyHolder, StatusTypes.All, HostScreen)).Subscribe();
			}
		}
		public void showFeedback()
		{
			if (!isFeedbackExecuting)
				GetQuestionsNoCache();
		}
		/// <summary>
		/// Arabic is detected by the culture's English name, case-insensitively, so "Arabic (United
		/// Arab Emirates)" gives true. The list is fetched directly, with no cache, and the page
		/// opens only after it returns. showFeedback discards the returned task.
		/// </summary>
		async Task<Questions> GetQuestionsNoCache()
		{
			var currentLocale = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
			var isArabic = false;
			if (currentLocale.EnglishName.ToLower().Contains("arabic"))
			{
				isArabic = true;
			}
			var questions = await App.userManager.GetQuestionList(isArabic);
			HostScreen.Router.Navigate.Execute(new FeedBackViewModel(this.user.customerId, questions.questions, HostScreen)).Subscribe();
			return questions;
		}

		public void gotoProfileInformation()
		{
			if (IsPolicyHolder)
			{
				HostScreen.Router.Navigate.Execute(new ProfileInformationViewModel(userdetails.FirstOrDefault() ?? new UserPolicyDetail(), this.user, HostScreen)).Subscribe();
			}
			else
			{
				HostScreen.Router.Navigate.Execute(new NonCustomerProfileViewModel(userdetails.FirstOrDefault() ?? new UserPolicyDetail(), this.user, HostScreen)).Subscribe();
			}
		}



		public void gotoSettings()
		{
			HostScreen.Router.Navigate.Execute(new SettingsViewModel(user, HostScreen)).Subscribe();
		}

		public void gotoChangePassword()
		{
			HostScreen.Router.Navigate.Execute(new ChangePasswordViewModel(HostScreen)).Subscribe();
		}

		public async void signOut()
		{
			// The token lookup runs alongside the logout below; a missing key becomes null and is
			// filtered out.
			BlobCache.UserAccount.GetObject<UserFCMRequest>("FCM_TOKEN")
				.Catch<UserFCMRequest, KeyNotFoundException>(ke => Observable.Return<UserFCMRequest>(null))
				.Where(obj => obj != null).Subscribe(async (fcmToken) =>
				{
					try
					{
						await UnSubcribeFCM(fcmToken);	
					}
					catch (Exception ex)
					{
					}		
				});
			// Logout is awaited before the cache is cleared, so it still runs with the platform
			// and device id held in this object.
			await App.userManager.Logout(platform, deviceid);
			// InvalidateAll clears every LocalMachine entry (profile, policies, notifications,
			// language, FCMMESSAGE). UserAccount is a separate cache, so FCM_TOKEN is not removed
			// here.
			await BlobCache.LocalMachine.InvalidateAll();
			// NavigateAndReset empties the navigation stack, so back navigation cannot return to
			// this screen.
			HostScreen.Router.NavigateAndReset.Execute(new LoginViewModel(HostScreen)).Subscribe();
		}

		async Task<UserFCMRequest> UnSubcribeFCM(UserFCMRequest fcmToken)
		{

			// The token is kept in UserAccount, where SubcribeFCM reads it.
			BlobCache.UserAccount.InsertObject("FCM_TOKEN", fcmToken).Subscribe(x => {});
			// The removal is keyed by the user ID loaded in the constructor.
			var result = await App.userManager.RemoveFCMPushNotification(fcmToken, this.ID);
			HostScreen.Router.NavigateAndReset.Execute(new LoginViewModel(HostScreen)).Subscribe();
			return result;
		}

		public void getNotifications()
		{
			

			// Nothing stored yet counts as no message.
			BlobCache.LocalMachine.GetObject<List<NotificationMessage>>("FCMMESSAGE")
				.Catch<List<NotificationMessage>, KeyNotFoundException>(ke => Observable.Return(new List<NotificationMessage>()))
				.ObserveOn(RxApp.MainThreadScheduler).Subscribe(notifications =>
				{
					// For example, entries with msgCount 2 and then 5 give a NotificationCount of
					// 5; only the last entry matters.
					if (notifications.Count>0)
					{
						NotificationCount = notifications[notifications.Count -1].msgCount;
					}
					else {
						NotificationCount = 0;
					}
				});
			// The cached and then fetched lists each replace NotificationList; this subscription
			// is not moved to the main thread.
			GetAllNotifications (emailid).Subscribe (notifications => {
				NotificationList = notifications;
			});
		}

		/// <summary>
		/// This zeroes the last entry's msgCount and writes the list back, so a later
		/// getNotifications also reads 0. A missing or empty list leaves the count unchanged.
		/// </summary>
		public void setNotificationCount()
		{
			BlobCache.LocalMachine.GetObject<List<NotificationMessage>>("FCMMESSAGE")
				.Catch<List<NotificationMessage>, KeyNotFoundException>(ke => Observable.Return(new List<NotificationMessage>()))
				.Where(notifications => notifications.Count > 0).ObserveOn(RxApp.MainThreadScheduler).Subscribe(notifications =>
			{
				notifications[notifications.Count -1].msgCount = 0;
				NotificationCount = 0;
				BlobCache.LocalMachine.InsertObject("FCMMESSAGE", notifications).Subscribe();
			});
		}

		/// <summary>
		/// Questions are cached per language under separate keys. The zero threshold means any
		/// stored entry triggers a fetch. FirstOrDefaultAsync keeps only the first emission, which
		/// is the cached value when one exists.
		/// </summary>
		IObservable<Questions> GetQuestions()
		{
			var currentLocale = DependencyService.Get<ILocalize>().GetLocalCultureInfo();
			var isArabic = false;
			if (currentLocale.EnglishName.ToLower().Contains("arabic"))
			{
				isArabic = true;
			}
			return BlobCache.LocalMachine.GetAndFetchLatest(isArabic ? "QUESTIONS_AR" : "QUESTIONS",
				async () =>
				{
					return await App.userManager.GetQuestionList(isArabic);
				},
				offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0)).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Policies are stored under the "USERPROFILE" key. Any error is replaced by an empty list,
		/// so subscribers never see a failure.
		/// </summary>
		IObservable<List<UserPolicyDetail>> GetUserPolicyData()
		{
			return BlobCache.LocalMachine.GetAndFetchLatest("USERPROFILE",
				async () =>
				{
					return await App.userManager.GetUserPolicyInformation();
				},
				offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0)).Catch(Observable.Return(new List<UserPolicyDetail>()));
		}

		/// <summary>
		/// A cached profile older than five seconds triggers a fetch. On error an empty UserProfile
		/// is emitted, and its null fields flow into the bound properties.
		/// </summary>
		IObservable<UserProfile> GetUserData()
		{
			return BlobCache.LocalMachine.GetAndFetchLatest("PROFILE",
				async () =>
				{
					return await App.userManager.getUserProfile(platform, deviceid);
				},
				offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 5)).Catch(Observable.Return(new UserProfile()));
		}
		public void SubcribeFCM()
		{
			// Null tokens are skipped, as is a phone that has given no token yet.
			// RegisterFCMPushNotification is not awaited, so its result and errors are not observed.
			BlobCache.UserAccount.GetObject<UserFCMRequest>("FCM_TOKEN")
				.Catch<UserFCMRequest, KeyNotFoundException>(ke => Observable.Return<UserFCMRequest>(null))
				.Where(obj => obj != null).Subscribe(obj =>
				{
					App.userManager.RegisterFCMPushNotification(obj, this.ID);
				});
		}

		/// <summary>
		/// One "NOTIFICATIONS" key is shared whatever emailId is passed, and with a zero threshold
		/// any stored entry is fetched again.
		/// </summary>
		IObservable<List<NotificationResponse>> GetAllNotifications(string emailId)
		{
			return BlobCache.LocalMachine.GetAndFetchLatest("NOTIFICATIONS",
				async () =>
				{
					return await App.userManager.getAllPushNotifications(emailId);
				},
				offset => DateTimeOffset.Now - offset > new TimeSpan(0, 0, 0)).Catch(Observable.Return(new List<NotificationResponse>()));
		}
	}
}
