using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
    /// <summary>
    /// A page whose title the Android ExtendedMenuContainerPageRenderer shows in the toolbarX bar.
    /// </summary>
    public class ExtendedContentPage : ContentPage
    {
    }
}
