using System;
using System.Globalization;
using System.Reactive.Disposables;
using ReactiveUI;
using Splat;
using System.Reactive.Linq;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using System.Reactive;
using Akavache;

namespace eServiceXamarinFrontEnd.ViewModels
{
    public class UserGuideViewModel : ReactiveObject, IRoutableViewModel
    {
        public UserGuideViewModel(IScreen screen = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                return AppResources.UserguideText;
            }
        }
        /// <summary>
        /// Sets the display language to English or Arabic
        /// Retrieves the local device setting to check for right to left design.
        /// Caches the selection by the user with Akavache
        /// </summary>
        /// <param name="language">Language.</param>
        public void setLanguage(string language)
        {
            //For right to left design changes on android and ios, additional plugin is necessary
            if(Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                // Reset before the null check so a null language reports no change.
                LanguageChanged = false;
                if (language != null)
                {
                    // Any value other than "Arabic" falls back to English; Arabic uses the "ar-AE"
                    // culture.
                    string selectedLanguage = ((language == "Arabic") ? "ar-AE" : "en");
                    var selectedCultureInfo = new CultureInfo(selectedLanguage);

                    // The resource culture, the platform locale and the translate extension are
                    // set together so that they agree on the same culture.
                    AppResources.Culture = selectedCultureInfo;
                    DependencyService.Get<ILocalize>().SetLocale(selectedCultureInfo); // set the RTL direction for the app.
                    TranslateExtension.setCultureWithString(selectedLanguage);
                    LanguageChanged = true;

                    //caches the selected display language
                    BlobCache.LocalMachine.InsertObject("Language", selectedLanguage)
                            .Subscribe(x =>
                            {
                            });
                }
            }
        }

        bool _languageChanged;
        public bool LanguageChanged
        {
            get { return _languageChanged; }
            set
            {
                this.RaiseAndSetIfChanged(ref _languageChanged, value);
            }
        }
    }
}
