/*
 * Abstraction for reading the current and the local culture, and for setting the locale.
 */
using System.Globalization;

namespace eServiceXamarinFrontEnd.Resx
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
        CultureInfo GetLocalCultureInfo();
    }
}
