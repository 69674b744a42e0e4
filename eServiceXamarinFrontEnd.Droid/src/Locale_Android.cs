using System;
using System.Globalization;
using System.Threading;
using eServiceXamarinFrontEnd.Resx;
using Java.Util;

[assembly: Xamarin.Forms.Dependency(typeof(eServiceXamarinFrontEnd.Droid.Locale_Android))]

namespace eServiceXamarinFrontEnd.Droid
{

    /// <summary>
    /// Maps the Android locale to a .NET CultureInfo and keeps the culture the app last set.
    /// </summary>
    public class Locale_Android : ILocalize
    {


        public CultureInfo localCultureInfo;

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            // GetLocalCultureInfo returns this field, so it stays null until SetLocale has run.
            localCultureInfo = ci;
        }

        public CultureInfo GetLocalCultureInfo()
        {
            return localCultureInfo;
        }

        public CultureInfo GetCurrentCultureInfo()
        {

            var androidLanguage = "en";


            Locale loc = Locale.Default;
            // Android writes locales as "en_US"; .NET wants "en-US", hence the underscore swap
            // before mapping.
            androidLanguage = AndroidToDotnetLanguage(loc.ToString().Replace("_", "-"));

            CultureInfo ci = null;
            try
            {
                // The culture comes from the current thread, not from androidLanguage; the
                // fallback branches run only if reading it throws CultureNotFoundException.
                ci = Thread.CurrentThread.CurrentCulture;
            }
            catch (CultureNotFoundException exc1)
            { //Android locale not valid .NET culture (eg. "en-ES" : English in Spain) - fallback to first characters, in this case "en"
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(androidLanguage));

                    ci = new CultureInfo(fallback);
                }
                catch (CultureNotFoundException exc2)
                { //Android language not valid .NET culture, falling back to English
                    // Last resort, so the method still returns a culture when even the short
                    // language code is unknown to .NET.
                    ci = new CultureInfo("en");
                }

            }
            return ci;
        }


        /// <summary>
        /// Rewrites Android codes that .NET does not accept into a supported code; any other value
        /// passes through unchanged.
        /// </summary>
        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            switch (androidLanguage)
            {
                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" has different code in  .NET
                    netLanguage = "de-CH"; // closest supported
                    break;
            }

            return netLanguage;
        }

        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            // For example "en-ES" falls back to "en".
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);

            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH";  // equivalent to German (Switzerland) for this app
                    break;
            }
            return netLanguage;
        }
    }




}
