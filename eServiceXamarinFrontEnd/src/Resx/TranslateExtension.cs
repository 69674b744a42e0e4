using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Resx
{
    /// <summary>
    /// {i18n:Translate Key} in XAML: the text of the key in AppResources for the culture last set,
    /// or the key itself when AppResources has no such key.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        static CultureInfo ci;

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            return AppResources.ResourceManager.GetString(Text, ci ?? AppResources.Culture) ?? Text;
        }

        public static void setCultureWithString(string cultureName)
        {
            ci = new CultureInfo(cultureName);
        }
    }
}
