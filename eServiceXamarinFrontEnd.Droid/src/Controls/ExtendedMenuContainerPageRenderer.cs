/*
 * Android renderer for ExtendedContentPage that styles the activity's toolbar and keeps its custom
 * title text in step with the page being shown. On element change it finds the toolbar by id in
 * the current Forms activity, sets a white title color and equal relative start and end insets,
 * and subscribes to the page's Appearing event.
 */
using System;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using eServiceXamarinFrontEnd.Controls;

[assembly: ExportRenderer(typeof(ExtendedContentPage), typeof(eServiceXamarinFrontEnd.Droid.Controls.ExtendedMenuContainerPageRenderer))]
namespace eServiceXamarinFrontEnd.Droid.Controls
{
	public class ExtendedMenuContainerPageRenderer : PageRenderer
    {
        /// <summary>
        /// This field is static, so all instances of the renderer share whichever toolbar was found
        /// last.
        /// </summary>
        public static Toolbar toolbar;
        private ContentPage page;

		protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
		{
			base.OnElementChanged(e);
            
                if (base.Context != null)
			{
                var context = (FormsAppCompatActivity)Forms.Context;
				page = (ContentPage)Element;

					toolbar = context.FindViewById<Toolbar>(Resource.Id.toolbarX);
                if (toolbar != null)
                {
                    toolbar.SetTitleTextColor(Color.White.ToAndroid());
				var ins = toolbar.ContentInsetStartWithNavigation;
				toolbar.SetContentInsetsRelative(ins, ins);
                }

				page.Appearing += (object sender, EventArgs args) =>
				{
					if (toolbar != null)
                        {
                        Android.Widget.TextView title = (Android.Widget.TextView)toolbar.FindViewById(Resource.Id.simple_textview);
						// Each time the page appears, the toolbar's simple_textview shows the page
						// title, or "Feedback" when the title is null.
						if (page.Title != null)
                        {
                            title.Text = page.Title;
                        }
                        else
                        {
                            title.Text = "Feedback";
                        }
                        var icon = toolbar.NavigationIcon;
                    }

				};
					page.Disappearing += (object sender, EventArgs args) =>
					{
					};

            }
		}
	}
}
