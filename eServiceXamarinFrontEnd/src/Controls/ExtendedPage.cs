using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.CustomPage
{
    /// <summary>
    /// A page whose title the Android ExtendedPageRenderer shows centred in the navigation bar.
    /// </summary>
    public class ExtendedPage : ContentPage
    {
    }
}
