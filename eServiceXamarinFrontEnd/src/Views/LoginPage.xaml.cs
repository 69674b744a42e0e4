/*
 * Drives the login screen. The constructor binds the email, password and error text to
 * LoginViewModel, binds the login, register and forgot-password commands, and disables input while
 * the view model reports IsLoading. It also picks the placeholder label and the alignment of the
 * Forgot link from the device culture. OnAppearing subscribes to language and OTP messages and may
 * open the incomplete-registration popup, and OnDisappearing removes both subscriptions.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.Extensions;
using eServiceXamarinFrontEnd.Resx;
using eServiceXamarinFrontEnd.ViewModels;
using ReactiveUI;
using Rg.Plugins.Popup.Services;
using SlideOverKit;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : MenuContainerPage, IViewFor<LoginViewModel>
	{
		private Button loginButton;
		/// <summary>
		/// Copied from the view model's IsIncompleteRegistration and cleared when OnAppearing shows
		/// the popup, so each true value opens the popup only once.
		/// </summary>
		private bool shouldShowIncomplete = false;
		/// <summary>
		/// Set only for Arabic cultures; for any other culture it stays null.
		/// </summary>
		public string layoutdirection;

		#region Constructor

		public LoginPage()
		{
			InitializeComponent();

            // chain the keyboards next key presses to set the next view to focus on after pressing next key.
            Email.NextView = Password;

            this.SlideMenu = new LanguageSideMenu();

			var Local = DependencyService.Get<ILocalize>();

			// The culture test is a substring match on the lowercased English name, so "Arabic
			// (Egypt)" becomes "arabic (egypt)" and takes this branch.
			if (Local.GetLocalCultureInfo().EnglishName.ToLower().Contains("arabic"))
			{
				layoutdirection = "EndAndExpand";
                Forgot.HorizontalOptions = LayoutOptions.EndAndExpand;
                this.PasswordPlaceHolderLabelArabic.HorizontalOptions = LayoutOptions.EndAndExpand;
                this.PasswordPlaceHolderLabelEnglish.IsVisible = false;
			}
			else 
			{
				this.PasswordPlaceHolderLabelEnglish.IsVisible = true;
				this.PasswordPlaceHolderLabelArabic.IsVisible = false;
			}

			Email.NextView = Password;
			Password.NextView = Login;

			// DoBind
			this.Bind(ViewModel, vm => vm.Email, v => v.Email.Text);
			this.Bind(ViewModel, vm => vm.Password, v => v.Password.Text);
			this.Bind(ViewModel, vm => vm.LoginError, v => v.Status.Text);

			// The Login command is bound to this button, taken from the Login control, rather than
			// to Login itself.
			this.loginButton = ButtonWithBusyIndicator.GetButton(Login);
			Forgot.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					OnLabelClicked();
				})
			});
			


			// DoBind command
			this.BindCommand(ViewModel, vm => vm.Login, v => v.loginButton);
			this.BindCommand(ViewModel, vm => vm.Register, v => v.Registration);
			// Index 0 is the tap recognizer added just above, so no other recognizer may be
			// inserted ahead of it.
			this.BindCommand(ViewModel, vm => vm.ForgotPassword, v => v.Forgot.GestureRecognizers[0]);


			// observe for busy state change - toggle button acts as busy indicator
			this.WhenAnyValue(x => x.ViewModel.IsLoading).ObserveOn(RxApp.MainThreadScheduler).Subscribe(
				(busy) =>
				{
					Login.IsBusy = busy;
					Email.IsEnabled = !busy;
					Password.IsEnabled = !busy;
					Registration.IsEnabled = !busy;
				}
				);

			this.WhenAnyValue(x => x.ViewModel.IsIncompleteRegistration).ObserveOn(RxApp.MainThreadScheduler).Subscribe(
				(incomplete) =>
				{
					// Only records the flag; the popup opens the next time the page appears.
					shouldShowIncomplete = incomplete;
				}
				);


			//Deal with menu
			SideMenuButton.Clicked += (sender, e) =>
			{
				ShowMenu();
			};
		}

		void OnLabelClicked()
		{
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			MessagingCenter.Subscribe<LanguageSideMenu>(this, "LanguageLogin", async (obj) =>
			{
				// Only the page on top of the navigation stack handles the message, so a login
				// page lower in the stack ignores it.
				if (this.Navigation.NavigationStack.LastOrDefault() == this)
				{
					try
					{
						HideMenu();
						var response = await DisplayActionSheet("Select Language", "Cancel", null, "English", "Arabic");

						// Any answer other than "Cancel" is passed to setLanguage as the language
						// name.
						if (response != "Cancel")
						{
							ViewModel.setLanguage(response);

						}
					}
					catch (Exception)
					{

						// An exception from hiding the menu or from the action sheet is dropped
						// and the language stays unchanged.
						return;
					}
					
				}
			});

			MessagingCenter.Subscribe<IncompleteUserRegistration>(this, "GotoOTP", obj =>
			{
				ViewModel.GotoOtpScreen();
			});

			// An unfinished registration is offered once per page, in the popup that sends "GotoOTP".
			if (shouldShowIncomplete)
			{
				shouldShowIncomplete = false;
				PopupNavigation.PushAsync(new IncompleteUserRegistration());
			}
		}

		protected override void OnDisappearing()
		{
            // Pairs with the subscriptions in OnAppearing, so the page handles these messages only
            // while it is shown.
            MessagingCenter.Unsubscribe<LanguageSideMenu>(this, "LanguageLogin");
            MessagingCenter.Unsubscribe<IncompleteUserRegistration>(this, "GotoOTP");
			base.OnDisappearing();
		}

		#endregion

		#region Bindable Properties
		public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel", typeof(LoginViewModel), typeof(LoginPage), default(LoginViewModel), BindingMode.OneWay);
		public LoginViewModel ViewModel
		{
			get { return (LoginViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}
		#endregion

		#region IViewFor Implementation
		object IViewFor.ViewModel
		{
			get
			{
				return ViewModel;
			}

			set
			{
				// Assigning anything that is not a LoginViewModel through the interface throws
				// InvalidCastException.
				ViewModel = (LoginViewModel)value;
			}
		}
		#endregion
	}
}
