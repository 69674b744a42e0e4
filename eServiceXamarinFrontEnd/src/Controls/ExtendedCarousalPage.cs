using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
    /// <summary>
    /// Carousel page drawn on Android by ExtendedCarousalPageRenderer.
    /// </summary>
    public class ExtendedCarousalPage : CarouselPage
    {
    }
}
