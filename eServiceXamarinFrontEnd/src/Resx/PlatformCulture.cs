namespace eServiceXamarinFrontEnd.Resx
{
    /// <summary>
    /// A platform's culture string such as "en_US" or "en-ES", split so that its language code can
    /// serve as a fallback culture.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Replace("_", "-").Split('-')[0];
        }

        public string LanguageCode { get; private set; }
    }
}
