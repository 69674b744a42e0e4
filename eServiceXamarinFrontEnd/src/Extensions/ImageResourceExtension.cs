/*
 * XAML markup extension that turns a resource name into an ImageSource loaded from embedded
 * resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eServiceXamarinFrontEnd.Extensions
{
    /// <summary>
    /// Lets the resource name be given as the extension's unnamed argument in XAML.
    /// </summary>
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        #region IMarkupExtension implementation
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            return ImageSource.FromResource(Source);
        }
        #endregion

    }
}
