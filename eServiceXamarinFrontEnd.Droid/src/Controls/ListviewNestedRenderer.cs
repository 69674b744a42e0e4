/*
 * Android renderer for ListviewNested that turns on nested scrolling for the native list view
 * whenever a new element is attached.
 */
using Android.Content;
using eServiceXamarinFrontEnd.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using eServiceXamarinFrontEnd.Droid.Controls;


[assembly: ExportRenderer(typeof(ListviewNested), typeof(ListviewNestedRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class ListviewNestedRenderer :ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if(e.NewElement != null){
                this.Control.NestedScrollingEnabled = true;
            }
        }
    }
}
