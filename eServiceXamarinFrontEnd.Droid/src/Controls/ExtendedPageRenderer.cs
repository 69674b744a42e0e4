/*
 * Styles the activity's shared toolbar for ExtendedPage and keeps its custom title text in step
 * with the page shown. OnElementChanged finds the toolbar in the Forms activity and stores it in a
 * static field. It sets white title text and equal start and end insets. It then hooks the page's
 * Appearing and Disappearing events. Appearing writes the page title into the toolbar_title
 * TextView, and Disappearing blanks it.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Widget;
using eServiceXamarinFrontEnd.Controls;
using eServiceXamarinFrontEnd.CustomPage;
using eServiceXamarinFrontEnd.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedPage), typeof(ExtendedPageRenderer))]

namespace eServiceXamarinFrontEnd.Droid.Controls
{
    public class ExtendedPageRenderer : PageRenderer
    {
        private ContentPage page;
        /// <summary>
        /// Static, so every renderer instance shares it, and each OnElementChanged that runs
        /// overwrites it with the latest lookup.
        /// </summary>
        public static AndroidX.AppCompat.Widget.Toolbar toolbar;
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (Context != null)
            {
                var activity = (FormsAppCompatActivity)Forms.Context;
                // Assumes the element is a ContentPage; any other Page subclass makes this cast
                // throw InvalidCastException.
                page = (ContentPage)base.Element;
                toolbar = activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    toolbar.SetTitleTextColor(Xamarin.Forms.Color.White.ToAndroid());
                    // The with-navigation start inset is used on both sides, so the title area is
                    // inset evenly left and right.
                    var inset = toolbar.ContentInsetStartWithNavigation;
                    toolbar.SetContentInsetsRelative(inset, inset);
                }


                page.Appearing += (sender, args) =>
                {
                    if (toolbar != null)
                    {
                        Android.Widget.TextView title = (Android.Widget.TextView)toolbar.FindViewById(Resource.Id.toolbar_title);
                        if(page.Title!=null)
                        {
                            title.Text = page.Title;
                        }
                        else
                        {
                            // A page with a null Title shows "Feedback"; an empty string still
                            // goes through the branch above and shows blank.
                            title.Text = "Feedback";
                        }
                        
                        var navigationIcon = toolbar.NavigationIcon;
                    }
                };

                page.Disappearing += (sender, args) =>
                {
                    if (toolbar != null)
                    {

                        Android.Widget.TextView title = (Android.Widget.TextView)toolbar.FindViewById(Resource.Id.toolbar_title);

                        // Blanked on leave so a stale title does not linger; the next page's
                        // Appearing handler writes its own.
                        title.Text = "";

                        var navigationIcon = toolbar.NavigationIcon;
                    }
                };
            }
            
        }
       
    }
}
