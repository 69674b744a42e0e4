/*
 * Registers ExtendedCarousalPageRenderer as the Android renderer for ExtendedCarousalPage. On
 * element change it calls the base carousel renderer and makes no further changes to the native
 * view.
 */
using eServiceXamarinFrontEnd.Controls;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using eServiceXamarinFrontEnd.Droid.Controls;

[assembly: ExportRenderer(typeof(ExtendedCarousalPage), typeof(ExtendedCarousalPageRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class ExtendedCarousalPageRenderer :CarouselPageRenderer
    {
        public static Toolbar toolbar;
        private CarouselPage page;
        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
        {
            base.OnElementChanged(e);
            var context = base.Context;
        }
    }
}
